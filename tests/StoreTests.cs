/*
 * Drives the game through its UI and checks the store's rules. Each test starts a session from a
 * saved-prefs string, taps objects by their scene paths, and then asserts on Factory, NewBie and
 * Operate state and on what is visible. Open skips the first run, sets newbie to 18, switches to
 * the Store tab and runs one frame before any store tap.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The store's buildings, items, the level limit, the tabs and the message box.
/// </summary>
public class StoreTests
{
	/// <summary>
	/// Building, item and skill paths are relative to this scroll prefix.
	/// </summary>
	const string S = "UI Root/Store/Scroll/";

	static void Open(string prefs)
	{
		// Prefs are newline-separated key=value pairs, and the extra ones are appended after the
		// defaults.
		Play.Start("is_first_run=0\nnewbie=18\n" + prefs);
		Play.Click("UI Root/Tabs/Store");
		// One frame has to pass before the store's rows can be tapped.
		Runtime.Frame();
	}

	static bool Shown(string path)
	{
		// activeInHierarchy is false whenever any parent is inactive, not only when this object
		// is.
		return Play.Find("UI Root/" + path).activeInHierarchy;
	}

	[Fact]
	public void ABuildingIsBoughtWithSons()
	{
		Open("manual_count=100");
		Play.Click(S + "Level1/Add");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(1, Factory.levels[1].amount);
		// Starting at 100 sons, one level-1 building leaves 85 or 86.
		Assert.InRange(Factory.Total, 85UL, 86UL);
		Assert.False(Shown("BuyDialog"));
		// The guide clue shows only after a delay, so the test waits 2.2 seconds first.
		Play.Wait(2.2f);
		Assert.Equal(CSVLoad.instance.guide[3]["guide_desc"], Play.Get<UILabel>("UI Root/MessageBox/Clue").text);
		// After one purchase the next level-1 building costs 17.
		Assert.Equal(17, Factory.levels[1].Cost);
	}

	[Fact]
	public void TooFewSonsShakeThePriceAndBuyNothing()
	{
		Open("manual_count=10");
		Play.Click(S + "Level1/Add");
		Play.Click("UI Root/BuyDialog/Buy");
		// An enabled scale tween on Cost is the price shake.
		Assert.True(Play.Get<TweenScale>("UI Root/BuyDialog/Cost").enabled);
		Assert.Equal(0, Factory.levels[1].amount);
		Assert.Equal(10UL, Factory.Total);
	}

	[Fact]
	public void BuildingRules()
	{
		// With 3 level-1 buildings, level 2 is refused with the grass clue and level 9 opens the
		// charge dialog instead.
		Open("level_1_amount=3\ncoin=700");
		Play.Click(S + "Level2/Add");
		Assert.Equal(TxtReader.LocalString("levelinfo_grass"), Play.Get<UILabel>("UI Root/MessageBox/Clue").text);
		Assert.False(Shown("BuyDialog"));

		Play.Click(S + "Level9/Add");
		Assert.True(Shown("ChargeDialog"));
		Play.Click("UI Root/ChargeDialog/Close");

		Play.Click(S + "Level5/Add");
		Assert.True(Shown("LevelLimitBox"));
		Play.Click("UI Root/LevelLimitBox/Buy");
		Play.Click("UI Root/BuyDialog/Buy");
		// Unlocking from 700 coins leaves 100, so the unlock cost 600.
		Assert.Equal(100UL, Factory.TotalCoin);
		// After a restart, levels 5 to 8 are unlocked and level 9 is still limited.
		Play.Restart();
		Assert.False(Factory.IsLevelLimit(5));
		Assert.False(Factory.IsLevelLimit(8));
		Assert.True(Factory.IsLevelLimit(9));
	}

	[Fact]
	public void TooFewCoinsToUnlockOpenTheCoinShop()
	{
		Open("level_1_amount=10\ncoin=100");
		Play.Click(S + "Level6/Add");
		Play.Click("UI Root/LevelLimitBox/Buy");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.False(Shown("CoinShop"));
		// The coin shop opens 0.7 seconds after the failed unlock, and level 6 stays limited.
		Play.Wait(0.7f);
		Assert.True(Shown("CoinShop"));
		Assert.True(Factory.IsLevelLimit(6));
	}

	[Fact]
	public void AnItemMultipliesItsBuildingAndShowsInMyItems()
	{
		Open("level_1_amount=10\nmanual_count=1000");
		double before = Factory.levels[1].Speed;
		Play.Click(S + "Item11");
		Play.Click("UI Root/BuyDialog/Buy");
		// Speeds are compared to 6 decimal places.
		Assert.Equal(before * Factory.items[11].add, Factory.levels[1].Speed, 6);
		// MyItems fills in only after a frame.
		Runtime.Frame();
		Transform mine = Play.Find(S + "MyItems").transform;
		Assert.Equal(1, mine.childCount);
		Assert.Same(Factory.items[11], mine.GetChild(0).GetComponent<ItemCtr>().item);
	}

	[Theory]
	[InlineData("messagebox_store", Operate.STATE.商店)]
	[InlineData("messagebox_game", Operate.STATE.游戏)]
	[InlineData("messagebox_achiv", Operate.STATE.成就)]
	public void TheMessageBoxSubmitRoutesByItsLockText(string key, Operate.STATE to)
	{
		Play.Start("is_first_run=0\nnewbie=18");
		Play.Click("UI Root/Tabs/Mountain");
		MessageBox.Show(string.Empty, "提示", "?", TxtReader.LocalString(key), "OK");
		Play.Click("UI Root/MessageBox/Submit");
		// Submit picks its target state from the lock text and then hides the box.
		Assert.Equal(to, Operate.State);
		Assert.False(Shown("MessageBox"));
	}

	[Fact]
	public void TheStoreMarkFollowsWhatCanBeBought()
	{
		Play.Start("is_first_run=0\nnewbie=18\nmanual_count=10");
		Runtime.Frame();
		Assert.False(Shown("Tabs/Store/Flag"));
		// Five taps on House make the Store flag appear.
		for (int i = 0; i < 5; i++)
			Play.Click("UI Root/Game/House");
		Runtime.Frame();
		Assert.True(Shown("Tabs/Store/Flag"));
		Play.Click("UI Root/Tabs/Store");
		Play.Click(S + "Level1/Add");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.False(Shown("Tabs/Store/Flag"));
	}

	[Theory]
	[InlineData(NewBieStep.CLICK_ADD, NewBieStep.CLICK_ADD, "Level1/Arrow", "Level1/Add")]
	[InlineData(NewBieStep.CLICK_STORE, NewBieStep.CLICK_ADD2, "Level2/Arrow", "Level2/Add")]
	[InlineData(NewBieStep.CLICK_STORE2, NewBieStep.CLICK_SKILL, "Skill1000/arraw", "Skill1000")]
	public void OpeningTheStoreMovesTheTutorialAndShowsItsArrowUntilTheTap(NewBieStep at, NewBieStep to, string arrow, string tap)
	{
		Play.Start("is_first_run=0\nnewbie=" + (int)at + "\nlevel_1_amount=10\nmanual_count=100000\nmSkill_1000_opened=1");
		Play.Click("UI Root/Tabs/Store");
		Assert.Equal(to, NewBie.step);
		Assert.True(Shown("Store/Scroll/" + arrow));
		Play.Click(S + tap);
		Play.Click("UI Root/BuyDialog/Buy");
		// The tap and purchase move the step past `to` and hide the arrow.
		Assert.NotEqual(to, NewBie.step);
		Assert.False(Shown("Store/Scroll/" + arrow));
	}
}
