/*
 * Each test arms BillingSdk for one paid answer before the tap it should pay for, or leaves it
 * unarmed. It then checks TotalCoin, level limits and the prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The coin shop and the charge dialog, through the billing stand-in.
/// </summary>
public class PaymentTests
{
	static void OpenActivation()
	{
		Play.Click("UI Root/Tabs/Store");
		// Tapping Add on building 9 opens the charge dialog while that level is limited.
		Play.Click("UI Root/Store/Scroll/Level9/Add");
	}

	[Theory]
	[InlineData(1200)]
	[InlineData(40000)]
	[InlineData(85000)]
	public void PaidCoinPackAddsItsCoinsAndSavesThem(int pack)
	{
		Play.Start("is_first_run=0\ncoin=100");
		Play.Click("UI Root/Top/Buy");
		// Arms a single paid answer, so the next billing request succeeds.
		BillingSdk.AnswerPaidOnce();
		Play.Click("UI Root/CoinShop/Coin" + pack);
		Assert.Equal(100UL + (ulong)pack, Factory.TotalCoin);
		// The new coin total is already in the prefs file, before any quit.
		Assert.Contains("coin=" + (100 + pack), File.ReadAllText(Play.Prefs));
		// The coin label updates on the next frame.
		Runtime.Frame();
		Assert.Equal("x" + (100 + pack), Play.Get<UILabel>("UI Root/Top/Coins").text);
	}

	[Fact]
	public void ARecreatedCoinShopGrantsAPackOnce()
	{
		Play.Start("is_first_run=0");
		Play.Click("UI Root/Top/Buy");
		GameObject shop = Play.Find("UI Root/CoinShop");
		// The shop is cloned and the original destroyed; a tap on the clone must grant the pack
		// exactly once.
		Object.Instantiate(shop, shop.transform.parent);
		Object.DestroyImmediate(shop);
		Play.Click("UI Root/Top/Buy");
		BillingSdk.AnswerPaidOnce();
		Play.Click("UI Root/CoinShop(Clone)/Coin400");
		Assert.Equal(400UL, Factory.TotalCoin);
	}

	[Fact]
	public void PaidActivationLiftsTheLimitAndPays1800Coins()
	{
		Play.Start("is_first_run=0\nlevel_1_amount=10");
		OpenActivation();
		Assert.True(Play.Find("UI Root/ChargeDialog").activeSelf);
		BillingSdk.AnswerPaidOnce();
		Play.Click("UI Root/ChargeDialog/Submit");
		// One activation lifts the limit on buildings 9 and 10 and adds 1800 coins. The restart
		// shows both were saved, and the dialog no longer opens.
		Assert.False(Factory.IsLevelLimit(9));
		Assert.False(Factory.IsLevelLimit(10));
		Assert.Equal(1800UL, Factory.TotalCoin);
		Play.Restart();
		Assert.False(Factory.IsLevelLimit(10));
		Assert.Equal(1800UL, Factory.TotalCoin);
		OpenActivation();
		Assert.False(Play.Find("UI Root/ChargeDialog").activeSelf);
	}

	[Fact]
	public void UnpaidAnswerGrantsNothing()
	{
		Play.Start("is_first_run=0");
		Play.Click("UI Root/Top/Buy");
		Play.Click("UI Root/CoinShop/Coin400");
		OpenActivation();
		Play.Click("UI Root/ChargeDialog/Submit");
		// With no paid answer armed, both requests log as not made and nothing is granted.
		Play.Wait(0.1f);
		Assert.Contains("[Billing] payment not made: 30000836586403", Play.Log.ToString());
		Assert.Contains("[Billing] payment not made: 30000836586402", Play.Log.ToString());
		Assert.Equal(0UL, Factory.TotalCoin);
		Assert.True(Factory.IsLevelLimit(9));
	}

	[Fact]
	public void DoublingTakes1200CoinsAndShakesWithFewer()
	{
		Play.Start("is_first_run=0\ncoin=1500\nmanual_count=1000");
		Play.Click("UI Root/Game/ChargeBtn");
		Play.Click("UI Root/ChargeDialog/Submit");
		// Doubling 1000 manual sons costs 1200 of the 1500 coins, leaving 300 and Total at 2000.
		Assert.Equal(2000UL, Factory.Total);
		Assert.Equal(300UL, Factory.TotalCoin);
		Play.Click("UI Root/Game/ChargeBtn");
		Play.Click("UI Root/ChargeDialog/Submit");
		Runtime.Frame();
		// With 300 coins the second try shakes the description, keeps the dialog open and changes
		// nothing.
		Assert.True(Play.Get<TweenColor>("UI Root/ChargeDialog/Desc").enabled);
		Assert.True(Play.Find("UI Root/ChargeDialog").activeSelf);
		Assert.Equal(2000UL, Factory.Total);
		Assert.Equal(300UL, Factory.TotalCoin);
	}

	[Fact]
	public void DoublingAboveOneTrillionAddsOneTrillion()
	{
		Play.Start("is_first_run=0\ncoin=1200\nmanual_count=3000000000000");
		Play.Click("UI Root/Game/ChargeBtn");
		Runtime.Frame();
		Assert.Equal(TxtReader.LocalString("chargeItemInfo_trillion"), Play.Get<UILabel>("UI Root/ChargeDialog/Offer/Func").text);
		Play.Click("UI Root/ChargeDialog/Submit");
		// Above one trillion the doubling adds one trillion: 3e12 + 1e12 = 4e12.
		Assert.Equal(4000000000000UL, Factory.Total);
	}
}
