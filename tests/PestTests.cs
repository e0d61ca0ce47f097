/*
 * Plays the pest that eats sons: what a bite takes, driving it off by tap or toy, and the panel of
 * recent attacks. QuickPest makes the scene's pest come at once. Until polls in 0.05 s steps for
 * up to ten seconds and fails on time-out.
 */
using System;
using UnityEngine;
using Xunit;

public class PestTests
{
	// Ten of building 1 (1 son a second, one building open: the pest is always type 1, 12 thousandths).
	const string Owner = "is_first_run=0\nnewbie=18\nlevel_1_amount=10\nhistory_count=500000\n";

	/// <summary>
	/// The scene's pest, made to come at once and walk fast; its spawn loop restarted with the new times.
	/// </summary>
	static Eater QuickPest()
	{
		Eater e = Play.Get<Eater>("UI Root/Pest/Eater");
		e.deltaTime = 0.05f;
		e.ratio = 100;
		e.speed = 100000;
		e.SendMessage("Restart");
		return e;
	}

	static void Until(Func<bool> done, float seconds = 10)
	{
		for (float t = 0; t < seconds && !done(); t += 0.05f) Play.Wait(0.05f);
		// The condition is checked again after the loop, so a time-out fails with a message.
		Assert.True(done(), "timed out");
	}

	static string Row(int i, string child)
	{
		return Play.Get<UILabel>("UI Root/Game/LastFuck/Row" + i + "/" + child).text;
	}

	[Fact]
	public void ABiteEatsItsTypesShareOfTotal()
	{
		Play.Start(Owner);
		QuickPest();
		Until(() => Factory.EatCost > 0);
		// 500,000 and some seconds of output, times 12/1000.
		Assert.Equal(6000UL, Factory.EatCost);
		Assert.Equal(6000L, Stat.eats[0]);
		Assert.Equal("6000", Row(0, "Label"));
		// A bite puts its cost into panel row 0 and the flag on the Game tab.
		Assert.True(Play.Find("UI Root/Tabs/Game/Flag").activeSelf);
	}

	[Fact]
	public void ThePestStillComesAndBitesAfterAVisitToTheStore()
	{
		Play.Start(Owner);
		QuickPest();
		// A visit to the Store and back must not stop the pest's spawn loop.
		MountainTests.Show("Store");
		MountainTests.Show("Game");
		Until(() => Factory.EatCost > 0);
	}

	[Fact]
	public void ATapDrivesItOffAndPaysFiveSecondsOfOutput()
	{
		Play.Start(Owner);
		QuickPest();
		Until(() => Eater.eating && Eater.visiual);
		ulong before = Factory.HistoryCount;
		Play.Click("UI Root/Pest/Eater");
		Play.Click("UI Root/Pest/Eater");
		// Two taps but one drive-off: manulFuck stays at 1.
		Assert.Equal(1, Stat.manulFuck);
		Assert.False(Eater.eating);
		Play.Wait(2.1f);
		// The payout of 5 is five seconds at 1 son a second; it is added within 2.1 s, with a +5
		// popup.
		Assert.Equal(before + 5, Factory.HistoryCount);
		Assert.Equal("+5", Play.Get<UILabel>("UI Root/Pest/HpPopup(Clone)").text);
	}

	[Fact]
	public void AToyDrivesThePestOffAndLightingBuysOne()
	{
		Play.Start(Owner + "toy_count=1\ncoin=100\n");
		QuickPest();
		// With one toy the pest is driven off automatically, so nothing is eaten and row 0 shows
		// auto.
		Until(() => Stat.autoFuck == 1);
		Assert.Equal(0, Toy.count);
		Assert.Equal(0UL, Factory.EatCost);
		Assert.Equal("X0", Play.Get<UILabel>("UI Root/Game/Lighting/Amount").text);
		Assert.True(Play.Find("UI Root/Game/LastFuck/Row0/auto").activeSelf);

		Play.Click("UI Root/Game/Lighting");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(1, Toy.count);
		// One lighting costs 20 coins, taking 100 to 80.
		Assert.Equal(80UL, Factory.TotalCoin);
		Assert.Equal("X1", Play.Get<UILabel>("UI Root/Game/Lighting/Amount").text);
	}

	[Fact]
	public void ThePanelShowsTheFourNewestFirstAndKeepsThem()
	{
		Play.Start(Owner);
		for (int type = 1; type <= 5; type++)
		{
			LastFuck.New(type);
			LastFuck.AddKill(type * 100);
		}
		Play.Restart();
		for (int i = 0; i < 4; i++)
		{
			// Five attacks were added and four rows show, newest first, after the restart that
			// proves they were saved.
			Assert.Equal(string.Format("300{0}0_1", 5 - i), Play.Get<UISprite>("UI Root/Game/LastFuck/Row" + i + "/icon").spriteName);
			Assert.Equal(((5 - i) * 100).ToString(), Row(i, "Label"));
		}
		// Tapping a row opens a message titled with that pest type's name.
		Play.Click("UI Root/Game/LastFuck/Row0");
		Assert.Equal("老灰阿E型", Play.Get<UILabel>("UI Root/MessageBox/Title").text);
	}
}
