using UnityEngine;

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
		// Banks the output at the old speed whenever the speed changed.
		Factory.UpdateSpeed();
		Redraw();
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
	/// Shows one more son, walking at a random place in rect.
	/// </summary>
	public void New(bool manual)
	{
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
