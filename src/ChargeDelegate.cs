/// <summary>
/// Sends a purchase to the phone's payment SDK; PaymentNotifier raises the finish event.
/// </summary>
public class ChargeDelegate
{
	public static event PaymentNotifier.OnFinishPendingTransaction onFinishPendingTransaction
	{
		add
		{
			PaymentNotifier.onFinishPendingTransaction += value;
		}
		remove
		{
			PaymentNotifier.onFinishPendingTransaction -= value;
		}
	}

	public static void Charge(string sku, int count)
	{
		BillingSdk.Pay(PayCode(sku), ChargeSku.GetAmount(sku));
	}

	/// <summary>
	/// The pay codes PaymentNotifier maps back to their skus; other skus have none.
	/// </summary>
	static string PayCode(string sku)
	{
		if (sku == ChargeSku.DuplicateSon)
			return "30000836586401";
		if (sku == ChargeSku.ActivateLevel)
			return "30000836586402";
		if (sku == ChargeSku.Coin400)
			return "30000836586403";
		if (sku == ChargeSku.Coin1200)
			return "30000836586404";
		if (sku == ChargeSku.Coin3600)
			return "30000836586405";
		if (sku == ChargeSku.Coin40000)
			return "30000836586406";
		if (sku == ChargeSku.Coin85000)
			return "30000836586407";
		return string.Empty;
	}
}
