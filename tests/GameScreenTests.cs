/*
 * Plays the main screen: the first-run tutorial, sons walking in, output banking on a speed
 * change, and what a restart keeps. Owned starts past the tutorial with ten of building 1 and 2000
 * sons of history.
 */
using UnityEngine;
using Xunit;

public class GameScreenTests
{
	const string Owned = "is_first_run=0\nnewbie=22\nlevel_1_amount=10\nhistory_count=2000\n";

	[Fact]
	public void AFreshStartTeachesTheHouseAndGreetsAfterTwoSeconds()
	{
		Play.Start();
		// Empty prefs start the tutorial at its first step, with Arrow0 pointing at the house.
		Assert.Equal(NewBieStep.CLICK_HOUSE, NewBie.step);
		Assert.True(Play.Find("UI Root/Game/Arrow0").activeSelf);
		for (int i = 0; i < 5; i++)
			Play.Click("UI Root/Game/House");
		// Each house tap adds one to Total, the click stat and the walking persons; five taps move
		// the tutorial to CLICK_ADD.
		Assert.Equal(5UL, Factory.Total);
		Assert.Equal(5, Stat.clickTimes);
		Assert.Equal(5, PersonPool.Count);
		Assert.Equal(NewBieStep.CLICK_ADD, NewBie.step);
		// The greeting is absent at 1.5 s and shown at 2.2 s, bracketing a two-second delay.
		Play.Wait(1.5f);
		Assert.False(Play.Find("UI Root/MessageBox").activeSelf);
		Play.Wait(0.7f);
		Assert.True(Play.Find("UI Root/MessageBox").activeSelf);
		Assert.Equal(TxtReader.LocalString("factory_ShowFirstGift"), Play.Get<UILabel>("UI Root/MessageBox/Clue").text);
		Assert.Equal("5", Play.Get<UILabel>("UI Root/Game/Total").text);
	}

	[Fact]
	public void SonsWalkInButNeverPastMaxVisual()
	{
		Play.Start("is_first_run=0\nnewbie=22\nlevel_1_amount=10\nlevel_2_amount=4\n");
		for (int i = 0; i < 15; i++)
			Play.Click("UI Root/Game/House");
		Assert.Equal(Factory.MaxVisual, PersonPool.Count);
		// The sleeps let real time pass between frames; the pool must stay at or below MaxVisual
		// on every frame.
		for (int i = 0; i < 150; i++)
		{
			Runtime.Frame();
			System.Threading.Thread.Sleep(15);
			Assert.True(PersonPool.Count <= Factory.MaxVisual);
		}
	}

	[Fact]
	public void OutputBanksAtTheOldSpeedWhenTheSpeedChanges()
	{
		Play.Start(Owned);
		Assert.Equal(1d, Factory.CurrSpeed);
		Play.Wait(3);
		// 3 s at 1 son a second take 2000 to about 2003, with a frame's slack either way.
		Assert.InRange(Factory.Total, 2002UL, 2004UL);
		Assert.False(Play.Find("UI Root/MessageBox").activeSelf);

		// Building 3 (cost 1100, 8/s) after the wait: the 3 s past stay at 1/s.
		ulong before = Factory.Total;
		Play.Click("UI Root/Tabs/Store");
		Play.Click("UI Root/Store/Scroll/Level3/Add");
		Play.Click("UI Root/BuyDialog/Buy");
		// Buying takes exactly the 1100 cost, within one son, so the 3 s already passed were
		// banked at 1/s before speed became 9.
		Assert.InRange(Factory.Total, before - 1100, before - 1099);
		Assert.Equal(9d, Factory.CurrSpeed);

		// A reward off the game screen counts from then on.
		Operate.State = Operate.STATE.移山;
		before = Factory.Total;
		// 500 more lifts speed from 9 to 509, and Total grows by about that in a second even off
		// the game screen.
		Factory.baijiSpeedAdd += 500;
		Play.Wait(1);
		Assert.InRange(Factory.Total, before + 480, before + 530);
		Play.Click("UI Root/Tabs/Game");
		Runtime.Frame();
		Assert.Equal("509 /秒", Play.Get<UILabel>("UI Root/Game/Speed").text);
	}

	[Fact]
	public void QuitAndStartKeepTotalBuildingsAndLastAttacks()
	{
		// Prefs seed one older attack row with 77 kills and auto on. The test adds a newer one
		// with 40 kills, so row 0 is the new attack and row 1 the seeded one.
		Play.Start(Owned + "level_2_amount=3\nfuck_0_dt=01/02 03:04\nfuck_0_kill=77\nfuck_0_index=2\nfuck_0_auto=1\n");
		Play.Click("UI Root/Game/House");
		LastFuck.New(3);
		LastFuck.AddKill(40);
		ulong total = Factory.Total;
		Play.Restart();
		// Total may gain one son of output over the restart; ManualCount 1 is the single house
		// tap.
		Assert.InRange(Factory.Total, total, total + 1);
		Assert.Equal(3, Factory.levels[2].amount);
		Assert.Equal(1UL, Factory.ManualCount);
		Assert.Equal("40", Play.Get<UILabel>("UI Root/Game/LastFuck/Row0/Label").text);
		Assert.Equal("30030_1", Play.Get<UISprite>("UI Root/Game/LastFuck/Row0/icon").spriteName);
		Assert.Equal("77", Play.Get<UILabel>("UI Root/Game/LastFuck/Row1/Label").text);
		Assert.True(Play.Find("UI Root/Game/LastFuck/Row1/auto").activeSelf);
		Assert.False(Play.Find("UI Root/Game/LastFuck/Row2").activeSelf);
	}
}
