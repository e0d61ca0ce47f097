/*
 * Drives the achievement tab through Play. Each test starts from a prefs text, taps the tab and
 * its cells by scene path, then checks statuses, coins, the tab's flag and what PlayerPrefs keeps.
 * The last test skips the scene and round-trips the achievement table through JSON directly.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Base prefs text that the first three tests extend with their own keys.
	/// </summary>
	const string Fresh = "is_first_run=0\nnewbie=18\n";

	/// <summary>
	/// Returns the k-th child of a type's Detail/List, so k indexes cells in the order the scene
	/// holds them; Play.Find fails the test if the path is missing.
	/// </summary>
	static GameObject Cell(string type, int k)
	{
		return Play.Find("UI Root/Achievements/Scroll/Types/" + type + "/Detail/List").transform.GetChild(k).gameObject;
	}

	static GameObject Flag()
	{
		return Play.Find("UI Root/Tabs/Achievement/Flag");
	}

	[Fact]
	public void SonsPastTheValueReachOnceAndATapClaimsOnceKeptOverARestart()
	{
		Play.Start(Fresh + "history_count=99\ncoin=7\n");
		Play.Click("UI Root/Tabs/Achievement");
		Runtime.Frame();
		// Read with the asserts below: -1 before the value is crossed, 1 once reached and
		// unclaimed, 0 after claiming.
		Assert.Equal(-1, Factory.GetAchievementStatus(201));
		Assert.False(Flag().activeSelf);

		// Raising history from 99 to 100 crosses 201's value; the short wait lets the game's check
		// run.
		Factory.HistoryCount += 1;
		Play.Wait(0.1f);
		Assert.Equal(1, Factory.GetAchievementStatus(201));
		// Single makes the test fail if the reach is logged more than once over the wait.
		Assert.Single(Regex.Matches(Play.Log.ToString(), @"id:201\) reach"));
		Assert.True(Cell("Son", 0).transform.Find("bonus").gameObject.activeSelf);
		Assert.True(Flag().activeSelf);

		Cell("Son", 0).SendMessage("OnClick");
		Runtime.Frame();
		// Claiming 201 adds 5 coins to the starting 7.
		Assert.Equal(12UL, Factory.Coin);
		Assert.Equal(1, PlayerPrefs.GetInt("achivmentID201isShare", 0));
		// The claim shared it, and that first share reaches 1201: the mark goes once that is claimed too.
		Assert.True(Flag().activeSelf);
		Cell("Friend", 0).SendMessage("OnClick");
		Runtime.Frame();
		Assert.False(Flag().activeSelf);
		Cell("Son", 0).SendMessage("OnClick");
		// Coins go from 12 to 17 across the 1201 claim and this repeat tap on 201, which may only
		// pay once.
		Assert.Equal(17UL, Factory.Coin);

		// Restart rebuilds the scene from the same prefs file, so status 0 and 17 coins show the
		// claim was saved.
		Play.Restart();
		Play.Click("UI Root/Tabs/Achievement");
		Runtime.Frame();
		Assert.Equal(0, Factory.GetAchievementStatus(201));
		Assert.False(Cell("Son", 0).transform.Find("bonus").gameObject.activeSelf);
		Assert.Equal(17UL, Factory.Coin);
	}

	[Fact]
	public void EachTypeClaimsItsOwnReward()
	{
		// Each key makes the first cell of one type reachable; these types pay in speed, bomb and
		// attack bonuses, not coins.
		Play.Start(Fresh + "level_1_amount=10\nitem_11_count=1\nmountain_1_passed=1\nachivementbaojiTimes=2\nmSkill_1001_level=1\n");
		Play.Click("UI Root/Tabs/Achievement");
		Runtime.Frame();
		Assert.Equal(2.0, Factory.CurrSpeed, 3);
		foreach (string type in new[] { "Item", "MoveMoutain", "Lucky", "Excavate" })
			Cell(type, 0).SendMessage("OnClick");

		Assert.Equal(0.1f, Factory.chengjiuSpeedAdd, 3);
		// 2.2 matches 2.0 × (1 + 0.1).
		Assert.Equal(2.2, Factory.CurrSpeed, 3);
		Assert.Equal(0.05f, MountainCtr.achivementAddBaoji, 3);
		Assert.Equal(0.05f, MountainCtr.achivementAddAtk, 3);
		Assert.Equal(0UL, Factory.Coin);
	}

	[Fact]
	public void TheShareButtonOfAClaimedOneSharesGoesAndReachesTheFirstSharingOne()
	{
		Play.Start(Fresh + "level_5_amount=1\n");
		Play.Click("UI Root/Tabs/Achievement");
		Runtime.Frame();
		// level_5_amount=1 reaches this cell, whose prefs key is 402.
		GameObject cell = Cell("Building", 1);
		GameObject share = cell.transform.Find("share").gameObject;
		Assert.False(share.activeSelf);

		cell.SendMessage("OnClick");
		Assert.Equal(10UL, Factory.Coin);
		Assert.True(share.activeSelf);
		share.SendMessage("OnClick");
		Runtime.Frame();
		Assert.False(share.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("achivmentID402isShare", 0));
		Assert.Equal(1UL, Factory.ShareCount);
		Assert.Equal(1, Factory.GetAchievementStatus(1201));
		Assert.Equal(-1, Factory.GetAchievementStatus(1202));
	}

	[Fact]
	public void TheTableGoesThroughJsonAndBadJsonLeavesItEmpty()
	{
		Factory.achievement = new Dictionary<int, int> { { 201, 0 }, { 402, 1 } };
		Factory.ParseJsonToAchievement(Factory.ParseAchievementToJosn());
		Assert.Equal(new Dictionary<int, int> { { 201, 0 }, { 402, 1 } }, Factory.achievement);

		// Truncated JSON throws and leaves the table empty, not holding the old entries.
		Assert.ThrowsAny<Exception>(() => Factory.ParseJsonToAchievement("{\"201\":"));
		Assert.Empty(Factory.achievement);
	}
}
