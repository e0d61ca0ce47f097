// Stands in for the DataEye analytics SDK: logs what it would report.
using UnityEngine;

public static class DCItem
{
	public static void buy(string item, string type, int count, int price, string currency)
	{
		Debug.Log(string.Format("[DataEye] item bought: {0} ({1}) x{2}, {3} {4}", item, type, count, price, currency));
	}
}

public static class DCVirtualCurrency
{
	public static void OnChargeOnlySuccess(double amount, string currency, string channel)
	{
		Debug.Log(string.Format("[DataEye] charge succeeded: {0} {1}, channel {2}", amount, currency, channel));
	}
}
