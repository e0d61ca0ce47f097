using UnityEngine;
using System.Collections;

/// <summary>
/// The game screen: the total and the speed, the house, and the sons walking in rect.
/// </summary>
public class GameUI : MonoBehaviour
{
	public static GameUI instance;

	public int clickHouseTimes;
	public GameObject arraw;
	public GameObject personPrefab;
	public Button house;
	public UILabel totalLabel;
	public UILabel speedLabel;
	public Transform personRoot;
	public Rect rect;

	public static bool HighFrame
	{
		get
		{
			return !FrameControl.IsLow;
		}
	}

	void Awake()
	{
		instance = this;
		LastFuck.Restore();
		// Through an object that stays active: the mountain screen's reward and skill change the speed while this one is hidden.
		CoroutineSupport.Start(Bank());

		house.eClick += (target) =>
		{
			Factory.ManualCount += (ulong)Factory.ManualSpeed;
			Stat.clickTimes++;
			clickHouseTimes++;
			New(true);
			if (NewBie.step == NewBieStep.CLICK_HOUSE)
				NewBie.step = NewBieStep.CLICK_ADD;
		};
	}

	void Update()
	{
		Redraw();
	}

	/// <summary>
	/// Banks the output at the old speed whenever the speed changed, each frame.
	/// </summary>
	static IEnumerator Bank()
	{
		while (true)
		{
			yield return null;
			Factory.UpdateSpeed();
		}
	}

	void OnApplicationQuit()
	{
		LastFuck.Save();
		Factory.Save();
	}

	public void Redraw()
	{
		totalLabel.text = Util.StrNumber(Factory.Total);
		speedLabel.text = string.Format("{0} /秒", Util.StrNumber(Factory.CurrSpeed));
	}

	/// <summary>
	/// Shows one more son, walking at a random place in rect; the oldest go first so that no more than MaxVisual show.
	/// </summary>
	public void New(bool manual)
	{
		while (PersonPool.Count > 0 && PersonPool.Count >= Factory.MaxVisual)
			Delete();
		GameObject go = Util.InstantiateLayer(personPrefab, personRoot);
		Man man = go.GetComponent<Man>();
		man.ownerType = Man.OwnerType.Game;
		man.Init(new Vector3(Random.Range(rect.x, rect.width), Random.Range(rect.y, rect.height), 0), rect, Man.STATUS.正常出来);
		go.SetActive(true);
		PersonPool.Push(go);
	}

	/// <summary>
	/// Removes the oldest son shown.
	/// </summary>
	public void Delete()
	{
		Destroy(PersonPool.Pop());
	}
}
