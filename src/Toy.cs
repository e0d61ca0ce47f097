using UnityEngine;

/// <summary>
/// Toys drive the pest off by themselves, one each time; they are bought with coins.
/// </summary>
public class Toy
{
	const int price = 20;

	public static int count
	{
		get
		{
			return PlayerPrefs.GetInt("toy_count", 0);
		}
		set
		{
			PlayerPrefs.SetInt("toy_count", value);
			Lighting.Redraw();
		}
	}

	public static void OnClick()
	{
		BuyDialog.ShowCoin("lighting", "驅趕玩具", price, count, "老灰阿來吃兒孫時，玩具會自動把牠趕走，每次用掉一個。", OnBuy);
	}

	static void OnBuy()
	{
		Factory.HistoryCoinCost += price;
		count++;
		BuyDialog.Hide();
	}
}
