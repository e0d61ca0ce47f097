/*
 * Plays the mountain skills: opening skill 1000 in the tutorial, buying with sons or coins, and
 * what skills do to taps. It also covers cooldowns, a coin skip, and what survives a restart.
 * Skill builds prefs lines that give a skill a level, open it and clear its new mark. Ctr finds a
 * skill's controller by index.
 */
using System;
using UnityEngine;
using Xunit;

public class SkillTests
{
	const string M = "UI Root/Mountain/";

	static string Skill(int index, int level)
	{
		return string.Format("mSkill_{0}_level={1}\nmSkill_{0}_opened=1\nskill_{0}_isnew=0\n", index, level);
	}

	static MoutainSkillCtr Ctr(int index)
	{
		return Play.Get<MoutainSkillCtr>(M + "Skills/" + index);
	}

	[Fact]
	public void TheTutorialOpensSkill0ItIsBoughtWithSonsAndTapsByItself()
	{
		// newbie=9 starts inside the tutorial, where the first mountain tap opens skill 1000.
		Play.Start("is_first_run=0\nnewbie=9\nMoutain_opened=1\nmountainBaoji=0\nhistory_count=1000000");
		MountainTests.Show("Mountain");
		Play.Click(M + "MountainBtn");
		Assert.True(Factory.mountSkills[1000].isOpen);
		MountainTests.Show("Store");
		Play.Click("UI Root/Store/Scroll/Skill1000");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(1, Factory.mountSkills[1000].level);
		// Level 1 is paid in sons: 11000, counted in HistoryCost.
		Assert.Equal(11000UL, Factory.HistoryCost);
		Assert.Equal(NewBieStep.CLICK_USESKILL, NewBie.step);
		MountainTests.Show("Mountain");
		Play.Click(M + "Skills/1000");
		Assert.Equal(NewBieStep.END, NewBie.step);
		ulong cost = Factory.HistoryCost;
		Play.Wait(2);
		// skillValue 4 at level 1: a tap each 0.25 s, each 0.1% of Total (about 1000).
		Assert.InRange((double)(Factory.HistoryCost - cost) / 1000, 6, 10);
		Assert.True(Ctr(1000).isCoolDown);
		// The cooldown label reads 09:5x two seconds after use.
		Assert.StartsWith("09:5", Play.Get<UILabel>(M + "Skills/1000/Time").text);
	}

	[Fact]
	public void FromCostConditionASkillCostsCoinsAndAtMaxLevelNothing()
	{
		Play.Start(MountainTests.Open + "coin=1000\n" + Skill(1000, 4));
		MountainTests.Show("Store");
		Play.Click("UI Root/Store/Scroll/Skill1000");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(5, Factory.mountSkills[1000].level);
		// From level 4 the price is in coins, not sons: 200 for level 5 and 300 for level 6,
		// taking 1000 to 800 to 500.
		Assert.Equal(800UL, Factory.TotalCoin);
		Assert.Equal(0UL, Factory.HistoryCost);
		Play.Click("UI Root/Store/Scroll/Skill1000");
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(6, Factory.mountSkills[1000].level);
		Assert.Equal(500UL, Factory.TotalCoin);
		Factory.mountSkills[1000].level = 20;
		Play.Click("UI Root/Store/Scroll/Skill1000");
		// At level 20 a tap opens no buy dialog.
		Assert.False(Play.Find("UI Root/BuyDialog").activeSelf);
	}

	[Fact]
	public void Skill0AfterATapKeepsOneTimeCounter()
	{
		Play.Start(MountainTests.Open + "history_count=100000\n" + Skill(1000, 1));
		MountainTests.Show("Mountain");
		Play.Click(M + "MountainBtn");
		Play.Click(M + "Skills/1000");
		Play.Wait(3);
		// 3 s of the skill's taps add 3 to 4 to timeCost, so a single timer runs for the mountain.
		Assert.InRange(Factory.mountains[1].timeCost, 3, 4);
	}

	[Fact]
	public void Skill1MultipliesDamageAndSkill4DoublesTheNext()
	{
		Play.Start(MountainTests.Open + "history_count=1000000\n" + Skill(1000, 1) + Skill(1001, 3) + Skill(1004, 1));
		MountainTests.Show("Mountain");
		Play.Click(M + "Skills/1004");
		Play.Click(M + "Skills/1001");
		Play.Click(M + "MountainBtn");
		// The 1000 damage from 0.1% of a million becomes 8000 once 1001 multiplies it and 1004
		// doubles the result.
		Assert.Equal(8000, Factory.mountains[1].currAttackHP);
	}

	[Fact]
	public void Skills4And5CanBeUsedAgainAfterTheirCooldown()
	{
		Play.Start(MountainTests.Open + "history_count=1000000\n" + Skill(1000, 1) + Skill(1002, 1) + Skill(1004, 1) + Skill(1005, 1));
		MountainTests.Show("Mountain");
		Play.Click(M + "Skills/1004");
		Play.Click(M + "Skills/1000");
		Play.Click(M + "Skills/1005");
		Assert.False(Ctr(1000).isCoolDown);
		// Moves 1004's and 1005's stored time to now; after 0.1 s both can be used again.
		foreach (int i in new int[] { 1004, 1005 })
			Factory.mountSkills[i].dateTimeCost = DateTime.Now;
		Play.Wait(0.1f);
		Play.Click(M + "Skills/1004");
		Play.Click(M + "Skills/1002");
		Play.Click(M + "Skills/1005");
		Assert.True(Ctr(1004).isCoolDown);
		Assert.True(Ctr(1005).isCoolDown);
		Assert.False(Ctr(1002).isCoolDown);
		// 1004's second use doubles 1002, the next skill tapped.
		Assert.True(Factory.mountSkills[1002].onDouble);
	}

	[Fact]
	public void A600CoinSkipEndsTheCooldownWhichOtherwiseSurvivesARestart()
	{
		Play.Start(MountainTests.Open + "history_count=1000000\ncoin=1000\n" + Skill(1000, 1) + Skill(1001, 1));
		MountainTests.Show("Mountain");
		Play.Click(M + "Skills/1000");
		Play.Click(M + "Skills/1000");
		// A second tap on a cooling skill offers a skip for 600 coins.
		Assert.EndsWith("600", Play.Get<UILabel>("UI Root/BuyDialog/Cost").text);
		Play.Click("UI Root/BuyDialog/Buy");
		Assert.Equal(400UL, Factory.Coin);
		Assert.False(Ctr(1000).isCoolDown);
		Play.Click(M + "Skills/1001");
		// 1001 is used just before the restart; its cooldown still running afterwards shows it was
		// saved.
		Play.Restart();
		MountainTests.Show("Mountain");
		Play.Wait(0.1f);
		Assert.True(Ctr(1001).isCoolDown);
	}
}
