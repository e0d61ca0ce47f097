// Stands in for the phone's payment SDK: unpaid by default; only after a test's AnswerPaidOnce() does the next Pay
// answer paid, as the SDK does, by sending OnPaySuccess("payCode=...") to the PaymentNotifier object.
using UnityEngine;

public static class BillingSdk
{
	static bool paidOnce;

	public static void Pay(string payCode, int price)
	{
		Debug.Log(string.Format("[Billing] pay requested: {0}, price {1}", payCode, price));
		if (!paidOnce)
		{
			Debug.Log("[Billing] payment not made: " + payCode);
			return;
		}
		paidOnce = false;
		GameObject.Find("PaymentNotifier").SendMessage("OnPaySuccess", "payCode=" + payCode);
	}

	public static void AnswerPaidOnce()
	{
		paidOnce = true;
	}
}
