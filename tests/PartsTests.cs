/*
 * Tests smaller parts on their own: bomb types drawn by weight, a bomb's flight and death, the HP
 * popup pool, and CoroutineSupport. NewBomb builds a bomb under UI Root by hand, with a sprite and
 * position and alpha tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PartsTests
{
	/// <summary>
	/// A unit as a scene would hold it, in the running game, flying 60 units to the right.
	/// </summary>
	static Bomb NewBomb()
	{
		GameObject go = new GameObject("Bomb");
		go.transform.parent = Play.Find("UI Root").transform;
		go.AddComponent<UISprite>();
		go.AddComponent<TweenPosition>();
		TweenAlpha ta = go.AddComponent<TweenAlpha>();
		ta.from = 0;
		ta.to = 1;
		ta.duration = 0.1f;
		Bomb b = go.AddComponent<Bomb>();
		b.Init(Vector3.zero, new Vector3(60, 0, 0), new Rect(0, 0, 100, 100));
		return b;
	}

	[Theory]
	[InlineData("", 3, 110)]
	[InlineData("mountain_2_passed=1\n", 4, 130)]
	[InlineData("mountain_2_passed=1\nmountain_3_passed=1\nmountain_4_passed=1\n", 6, 145)]
	public void BombTypesOpenAsMountainsArePassed(string prefs, int open, int weights)
	{
		Play.Start("is_first_run=0\n" + prefs);
		// Over 10000 draws each open type must come at least once and every type from the open
		// count up must never come.
		int[] drawn = new int[BombType.BOMB_MAX];
		for (int i = 0; i < 10000; i++) drawn[BombType.New().type]++;
		for (int t = 0; t < BombType.BOMB_MAX; t++) Assert.Equal(t < open, drawn[t] > 0);
		// Type 0 weighs 60 of the open types' weights.
		Assert.InRange(drawn[0] / 10000.0, 60.0 / weights - 0.03, 60.0 / weights + 0.03);
	}

	[Fact]
	public void ABombReachesItsTargetInDistanceOverSpeedThenBlasts()
	{
		Play.Start("is_first_run=0\n");
		Bomb b = NewBomb();
		float start = Time.time;
		TweenPosition tp = b.GetComponent<TweenPosition>();
		while (tp.enabled) Play.Wait(0.01f);
		// Flight takes 60 units over the type's speed, ±0.05 s; the 0.1 s fade-in has finished by
		// then.
		Assert.InRange(Time.time - start, 60 / b.type.Speed() - 0.05f, 60 / b.type.Speed() + 0.05f);
		Assert.Equal(60f, b.transform.localPosition.x);
		Assert.Equal(1f, b.GetComponent<UISprite>().alpha);

		b.Blast();
		// 0.1 s after Blast the sprite shows the death image; by 0.5 s it has faded to alpha 0.
		Play.Wait(0.1f);
		Assert.Equal(b.type.DieSprite(), b.GetComponent<UISprite>().spriteName);
		Play.Wait(0.4f);
		Assert.Equal(0f, b.GetComponent<UISprite>().alpha);
	}

	[Fact]
	public void ABombDiesWhenAHitLeavesExactlyZero()
	{
		Play.Start("is_first_run=0\n");
		Bomb b = NewBomb();
		float hp = b.type.HP();
		// HP minus 0.5 leaves the bomb alive; the next 0.5 brings it to exactly zero and kills it.
		Assert.False(b.Attacked(hp - 0.5f));
		Assert.True(b.Attacked(0.5f));
	}

	[Fact]
	public void HpPoolCountsWhatIsHandedOut()
	{
		Play.Start("is_first_run=0\n");
		Transform root = MountainCtr.instance.showHProot;
		HpPool.Init(root);
		List<GameObject> shown = new List<GameObject>();
		// 60 plain pops, one PopBao and one more plain pop: Count tracks all 62, each a distinct
		// object.
		for (int i = 0; i < 60; i++) shown.Add(HpPool.Pop(root));
		shown.Add(HpPool.PopBao(root));
		shown.Add(HpPool.Pop(root));
		Assert.Equal(62, HpPool.Count);
		Assert.Equal(62, new HashSet<GameObject>(shown).Count);
		foreach (GameObject go in shown) HpPool.Push(go);
		Assert.Equal(0, HpPool.Count);
		// Pushed objects are renamed HPunuse; shown[61] is the last plain pop.
		Assert.Equal("HPunuse", shown[61].name);
	}

	[Fact]
	public void CoroutineSupportRunsACoroutineToItsEnd()
	{
		Play.Start("is_first_run=0\n");
		List<int> steps = new List<int>();
		CoroutineSupport.Start(Steps(steps));
		// 0.3 s covers both the one-frame yield and the 0.1 s wait.
		Play.Wait(0.3f);
		Assert.Equal(new[] { 1, 2, 3 }, steps);
	}

	static IEnumerator Steps(List<int> steps)
	{
		steps.Add(1);
		yield return null;
		steps.Add(2);
		yield return new WaitForSeconds(0.1f);
		steps.Add(3);
	}
}
