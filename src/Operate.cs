using UnityEngine;

/// <summary>
/// The tab bar: shows one screen at a time and keeps the marks on the tabs.
/// </summary>
public class Operate : MonoBehaviour
{
	public enum STATE { 游戏, 商店, 成就, 移山 }

	public static Operate instance;

	public GameObject game;
	public GameObject store;
	public GameObject achievement;
	public GameObject mountain;
	public Button gameBtn;
	public Button storeBtn;
	public Button achiBtn;
	public Button mountainBtn;
	public GameObject storeFlag;
	public GameObject achiFlag;
	public GameObject eatFlag;
	public UIScrollView storeScroll;

	static STATE state = STATE.游戏;

	/// <summary>
	/// Setting it shows that screen and hides the others, then redraws the tutorial arrows.
	/// </summary>
	public static STATE State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
			if (instance == null)
				return;
			instance.game.SetActive(value == STATE.游戏);
			instance.store.SetActive(value == STATE.商店);
			instance.achievement.SetActive(value == STATE.成就);
			instance.mountain.SetActive(value == STATE.移山);
			NewBie.Redraw();
		}
	}

	void Awake()
	{
		instance = this;

		gameBtn.eClick += (target) =>
		{
			State = STATE.游戏;
		};
		storeBtn.eClick += (target) =>
		{
			if (NewBie.step == NewBieStep.CLICK_STORE)
				NewBie.step = NewBieStep.CLICK_ADD2;
			else if (NewBie.step == NewBieStep.CLICK_STORE2)
				NewBie.step = NewBieStep.CLICK_SKILL;
			State = STATE.商店;
			StoreUI.Redraw();
		};
		achiBtn.eClick += (target) =>
		{
			State = STATE.成就;
		};
		mountainBtn.eClick += (target) =>
		{
			if (NewBie.step == NewBieStep.CLICK_MOUNTAIN)
				NewBie.step = NewBieStep.CLICK_ATTMOUNTAIN;
			State = STATE.移山;
		};
	}

	void Start()
	{
		// Every screen has woken by now: the game opens on the game screen.
		State = STATE.游戏;
	}

	void Update()
	{
		// The marks follow the sons, which grow by themselves.
		UpdateStoreFlag();
		UpdateAchiFlag();
	}

	/// <summary>
	/// The store mark shows while a building that is not locked costs no more than Total.
	/// </summary>
	public static void UpdateStoreFlag()
	{
		if (instance == null)
			return;
		ulong total = Factory.Total;
		bool canBuy = false;
		foreach (Level level in Factory.levels.Values)
		{
			if ((ulong)level.Cost <= total && !Factory.IsLevelLimit(level.index))
				canBuy = true;
		}
		instance.storeFlag.SetActive(canBuy);
	}

	public static void MarkAll()
	{
		if (instance == null)
			return;
		instance.storeFlag.SetActive(false);
	}

	/// <summary>
	/// The achievement mark shows while a reward waits.
	/// </summary>
	public static void UpdateAchiFlag()
	{
		if (instance == null)
			return;
		instance.achiFlag.SetActive(Factory.GetAchievementBounsCount() > 0);
	}

	/// <summary>
	/// The game tab's warning while the pest eats.
	/// </summary>
	public static void EatFlag(bool b)
	{
		if (instance == null)
			return;
		instance.eatFlag.SetActive(b);
	}

	/// <summary>
	/// Brings the store list back to its top.
	/// </summary>
	public void ResetScrollView()
	{
		SpringPanel.Begin(storeScroll.gameObject, Vector3.zero, 8);
	}
}
