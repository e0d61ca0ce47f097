/*
 * Plays the mountain screen. Each tap spends part of Total as damage, the mountain passes at zero
 * HP, and its reward pays once. A high-HP mountain splits its HP into bars. Open starts past the
 * tutorial with the mountain opened; Show is shared with the pest and skill tests.
 */
using UnityEngine;
using Xunit;

public class MountainTests
{
	public const string Open = "is_first_run=0\nnewbie=18\nMoutain_opened=1\nmountainBaoji=0\n";
	const string M = "UI Root/Mountain/";

	/// <summary>
	/// A tab's tap, then a frame: the screen's Start runs before the next tap, as in the host.
	/// </summary>
	internal static void Show(string tab)
	{
		Play.Click("UI Root/Tabs/" + tab);
		Runtime.Frame();
	}

	[Fact]
	public void ATapSpendsATenthOfAPercentOfTotalAsDamage()
	{
		Play.Start(Open + "history_count=1000000");
		MountainTests.Show("Mountain");
		Play.Click(M + "MountainBtn");
		// 1,000,000 × 0.1% = 1000 damage, so the first mountain drops from 5000 to 4000 HP and
		// Total to 999000.
		Assert.Equal(4000, Factory.mountains[1].currHP);
		Assert.Equal(999000UL, Factory.Total);
		Assert.Equal("-1000", Play.Find(M + "HPRoot").GetComponentInChildren<UILabel>().text);
		Play.Wait(1);
		// The -1000 popup is gone after a second.
		Assert.Equal(0, Play.Find(M + "HPRoot").transform.childCount);
	}

	[Fact]
	public void TheTapThatLeavesExactlyZeroPassesTheMountain()
	{
		Play.Start(Open + "history_count=5000000");
		MountainTests.Show("Mountain");
		// Tile 2 is locked until mountain 1 is passed, so the lock text shows.
		Play.Click(M + "Tiles/Grid/Tile2");
		Assert.Equal(TxtReader.LocalString("mountain_need_move"), Play.Get<UILabel>(M + "LockDesc").text);
		Play.Click(M + "Tiles/Grid/Tile1");
		// 5,000,000 × 0.1% = 5000, exactly the first mountain's HP, so one tap passes it.
		Play.Click(M + "MountainBtn");
		Assert.True(Factory.mountains[1].passed);
		Assert.Equal("HP:0", Play.Get<UILabel>(M + "HPBars/CurrHP").text);
		Assert.True(Play.Find(M + "Monument").activeSelf);
		Assert.EndsWith("5000", Play.Get<UILabel>(M + "Monument/PassData").text);
		Assert.True(Play.Find(M + "Tiles/Grid/Tile2/newflag").activeSelf);
		Play.Click(M + "Tiles/Grid/Tile2");
		// Once passed, tile 2 selects mountain 2 and the lock text hides.
		Assert.Equal(2, Mountain.instance.info.level);
		Assert.False(Play.Find(M + "LockDesc").activeSelf);
	}

	[Fact]
	public void TheRewardIsPaidOnce()
	{
		Play.Start(Open + "history_count=5000\nmountain_1_passed=1\nmountain_1_curr_cost=5000");
		MountainTests.Show("Mountain");
		Play.Click(M + "Tiles/Grid/Tile1");
		Play.Click(M + "Baiji");
		Play.Click(M + "Baiji");
		// Two taps pay once: history 5000 gains 1000, coins reach 4, and the 500 speed comes from
		// the reward alone, since no buildings are owned.
		Assert.Equal(6000UL, Factory.HistoryCount);
		Assert.Equal(4UL, Factory.Coin);
		Assert.Equal(500, Factory.CurrSpeed);
		Play.Restart();
		MountainTests.Show("Mountain");
		Play.Click(M + "Tiles/Grid/Tile1");
		// After the restart the reward button stays hidden, so the payment was saved.
		Assert.False(Play.Find(M + "Baiji").activeSelf);
	}

	[Fact]
	public void AFifthMountainShowsItsHpInThreeBars()
	{
		// Mountain 5 (maxHP 157464) at half its HP: the second bar, half full.
		Play.Start(Open + "history_count=30000000\nmountain_4_passed=1\nmountain_5_curr_att_hp=78732");
		MountainTests.Show("Mountain");
		Assert.Equal(5, Mountain.instance.info.level);
		// HP is 78732 / 52488 = 1.5 bars: X2, Bar2 half and Bar3 full. The tap does 30,000,000 ×
		// 0.1% = 30000, leaving 48732: X1, and Bar3 at 48732/52488.
		Assert.Equal("X2", Play.Get<UILabel>(M + "HPBars/Count").text);
		Assert.False(Play.Find(M + "HPBars/Bar1").activeSelf);
		Assert.Equal(0.5f, Play.Get<UIProgressBar>(M + "HPBars/Bar2").value, 3);
		Assert.Equal(1f, Play.Get<UIProgressBar>(M + "HPBars/Bar3").value);
		Play.Click(M + "MountainBtn");
		Assert.Equal("X1", Play.Get<UILabel>(M + "HPBars/Count").text);
		Assert.False(Play.Find(M + "HPBars/Bar2").activeSelf);
		Assert.Equal(48732f / 52488f, Play.Get<UIProgressBar>(M + "HPBars/Bar3").value, 3);
	}
}
