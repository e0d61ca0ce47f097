/*
 * Drives a level-select screen for up to fifty mountains. _Init registers every MountainInfo
 * component on this object into Factory.mountains by level, builds one numbered button per level
 * in a horizontal grid, and picks the starting level. Redraw then syncs the selected mountain's
 * name, art, HP bar, lock state, monument and reward button, and reveals further buttons in groups
 * of five as milestone levels are passed, then asks MountainCtr to redraw. The grid scrolls in
 * 400-unit pages of five buttons, snapped after drags and stepped by the next and previous
 * buttons, and claiming a reward plays a staggered animation guarded by the static onRewardGetting
 * flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mountain : MonoBehaviour
{
	public MountainInfo info;
	public UISprite lockSp;
	public UILabel lockedDesc;
	public UIScrollView scrollView;
	public Button next;
	public Button pre;
	public UIGrid grid;
	public GameObject smallPrefab;

	public UILabel currHp;
	public UISprite hplength;
	private float lastScrollViewPosX;
	public int direction = 1;

	public UILabel mountainName;
	public UISprite moutainB;
	public UISprite moutainF;
	public GameObject skillarraw;

	public Button baiji;
	public UISprite bg;
	public UISprite mountainArea;

	public UISprite momument;
	public UILabel passData;

	public UISprite rewardson;
	public UISprite rewardcoin;
	public UISprite rewardspeed;
	public float[] distance;

	public static Mountain instance;
	/// <summary>
	/// Static so the level buttons' click handlers and getReward can see when the reward animation
	/// is running; rewardeffect sets it, and it is cleared when rewardeffect ends or by Redraw.
	/// </summary>
	public static bool onRewardGetting = false;
	/// <summary>
	/// True while no paged move is running; getNext and getPre set it false before starting move,
	/// and move sets it back after 1.5 seconds.
	/// </summary>
	private bool isMoving = true;

	public List<GameObject> obj = new List<GameObject>();

	public bool isMoveMountain = true;

	void Awake()
	{
		instance = this;
		_Init();

		// _Init must leave info non-null, which the level 1 entry guarantees when it is
		// registered.
		obj[info.level - 1].transform.Find("select").gameObject.GetComponent<UISprite>().gameObject.SetActive(true);
		// Positions are offset by 155 so the first page (scroll x -155) maps to 0 and page n maps
		// to -400n.
		lastScrollViewPosX = scrollView.transform.localPosition.x + 155;

		scrollView.onDragFinished = (() => {
			float currPosX = scrollView.transform.localPosition.x + 155;
			float target = 0;
			int count = 0;
			// A drag ending between pages snaps to the page in the drag direction, using integer
			// division that truncates toward zero. Example: x -400 gives currPosX -245; dragging
			// left yields (-245-399)/400 = -1, so target -555 (second page), while dragging right
			// yields -245/400 = 0, so target -155 (first page).
			if (currPosX % 400 != 0)
			{
				if (currPosX < lastScrollViewPosX)
				{
					target = ((int)currPosX - 399) / 400 * 400 - 155;
				}
				else
				{
					target = (int)currPosX / 400 * 400 - 155;
				}
				foreach (GameObject item in obj)
				{
					if (item.activeInHierarchy)
					{
						count++;
					}
				}
				// Clamps to the last page: with ten visible buttons, count/5-1 = 1, so the
				// leftmost allowed target is -555.
				if (target <= -155 - (count / 5 - 1) * 400)
				{
					target = -155 - (count / 5 - 1) * 400;
				}

				Vector3 position = new Vector3(target, 0, 0);

				position.x = Mathf.Round(position.x);
				position.y = Mathf.Round(position.y);

				SpringPanel.Begin(scrollView.gameObject, position, 5);
			}
			// Stored even when no snap happened, so the next drag's direction is judged from this
			// position.
			lastScrollViewPosX = currPosX;
		});
	}

	void Start()
	{
		next.eClick += ((GameObject target) => {
			getNext();
		});

		pre.eClick += ((GameObject target) => {
			getPre();
		});
		baiji.eClick += ((GameObject target) => {
			getReward();
		});
		MountainCtr.instance.Redraw();
	}

	void _Init()
	{
		info = null;
		// Each MountainInfo component on this GameObject is one level, named from the CSV row at
		// level-1. obj is indexed by level-1 elsewhere, which assumes the components appear in
		// level order starting at 1 with no gaps.
		MountainInfo[] mounSet = gameObject.GetComponents<MountainInfo>();
		foreach (MountainInfo item in mounSet)
		{
			item.Restore();
			item.name = CSVLoad.instance.mountain[item.level - 1]["name"];
			// A duplicate level is logged and skipped, so it gets no button.
			if (Factory.mountains.ContainsKey(item.level))
			{
				Debug.LogError(string.Format("{0}和{1}的index重复了", name, Factory.mountains[item.level].name));
				continue;
			}
			Factory.mountains.Add(item.level, item);
			GameObject smallObj = Util.InstantiateLayer(smallPrefab, grid.transform);
			smallObj.GetComponentInChildren<UILabel>().text = item.level.ToString();
			smallObj.GetComponent<UISprite>().spriteName = (item.level % 5 == 0) ? "z4" : "z3";
			// Buttons sit 80 units apart, so five fill one 400-unit scroll page.
			smallObj.transform.localPosition = new Vector3((item.level - 1) * 80, 0, 0);
			smallObj.GetComponent<Button>().eClick += ((GameObject target) => {
				// Clicks are ignored while a reward animation runs or MountainCtr reports isUsing.
				// Otherwise the level is read back from the button's index label, looked up in
				// Factory.mountains, and both this screen and MountainCtr are redrawn.
				if (onRewardGetting || MountainCtr.instance.isUsing)
				{
					return;
				}
				SoundPlay.Stop();
				foreach (GameObject item1 in obj)
				{
					item1.transform.Find("select").gameObject.GetComponent<UISprite>().gameObject.SetActive(false);
				}
				smallObj.transform.Find("select").gameObject.GetComponent<UISprite>().gameObject.SetActive(true);
				int index = int.Parse(smallObj.transform.Find("index").gameObject.GetComponent<UILabel>().text);
				info = Factory.mountains[index];
				smallObj.transform.Find("newflag").gameObject.SetActive(false);
				Redraw();
				MountainCtr.instance.Redraw();
			});
			obj.Add(smallObj);
			// Buttons start hidden; Redraw decides which ones are shown.
			smallObj.SetActive(false);
		}

		// Picks the starting level: level 1 by default, else the first level from 2 to 49 that is
		// unpassed with a passed predecessor and an unpassed successor, or level 50 once level 49
		// is passed. Levels 2 to 49 call GetNext and GetPre, so their neighbours must exist, and
		// the break skips any later checks.
		foreach (MountainInfo item in Factory.mountains.Values)
		{
			if (item.level == 1)
			{
				info = Factory.mountains[1];
			}
			if (item.level > 1 && item.level < 50 && !item.GetNext().passed && item.GetPre().passed && !item.passed)
			{
				info = item;
				break;
			}
			if (item.level == 50 && item.GetPre().passed)
			{
				info = Factory.mountains[50];
			}
		}
		Redraw();
	}

	void Update()
	{
	}

	void OnDisable()
	{
		// Acts only in play mode: leaving the screen restores background sound, stops mountain
		// movement and resets MountainCtr.speedUpCount to -1.
		if (Application.isPlaying)
		{
			SoundPlay.Background();
			isMoveMountain = false;
			MountainCtr.speedUpCount = -1;
		}
	}

	/// <summary>
	/// Static gate: while false, next and previous paging does nothing and level 1 shows the
	/// mountain_need_speed lock.
	/// </summary>
	public static bool isOpen
	{
		get;
		set;
	}

	public void Redraw()
	{
		if (instance == null)
		{
			return;
		}
		// Clearing the reward flag here means a redraw during rewardeffect unblocks level clicks
		// before the animation ends.
		onRewardGetting = false;
		isMoveMountain = true;
		mountainName.text = info.name;
		changeMountain();
		if (NewBie.step == NewBieStep.CLICK_USESKILL)
		{
			NewBie.arrawSkillU = skillarraw;
			NewBie.Redraw();
		}
		// Levels 1 to 5 are always shown; each passed milestone below 50 reveals the five after
		// it. For example, passing level 10 activates obj[10] to obj[14], the buttons for levels
		// 11 to 15, so obj needs entries up to level+5.
		foreach (MountainInfo item in Factory.mountains.Values)
		{
			if (item.level <= 5)
			{
				obj[item.level - 1].SetActive(true);
			}
			if (item.level % 5 == 0 && item.level != 50 && item.passed)
			{
				for (int i = 0; i < 5; ++i)
				{
					obj[i + item.level].SetActive(true);
				}
			}
			// Passed buttons switch to the z19 or z20 sprite, and their reward flag stays visible
			// until the reward is claimed.
			if (item.passed)
			{
				obj[item.level - 1].GetComponent<UISprite>().spriteName = (item.level % 5 == 0) ? "z19" : "z20";
				obj[item.level - 1].transform.Find("rewardflag").gameObject.SetActive(!item.isGetReward);
			}
		}

		// These two branches exclude each other on info.passed, so the sound plays at most once:
		// for a milestone that is passed, or for one that is unpassed with its predecessor passed.
		if (info.level % 5 == 0 && info.GetPre().passed && !info.passed)
		{
			SoundPlay.MoveMoutain();
		}
		if (info.level % 5 == 0 && info.passed)
		{
			SoundPlay.MoveMoutain();
		}

		if (info.passed)
		{
			momument.gameObject.SetActive(true);
			momument.spriteName = (info.level % 5) == 0 ? "z6" : "z5";
			passData.text = string.Format("總耗時：\n{0}秒\n消耗兒孫：\n{1}", info.timeCost, Util.changeNumber(info.currCost));
		}
		else
		{
			momument.gameObject.SetActive(false);
		}
		momumentTransform();

		baiji.gameObject.SetActive(info.passed && !info.isGetReward);
		foreach (GameObject item in obj)
		{
			item.transform.Find("select").gameObject.GetComponent<UISprite>().gameObject.SetActive(false);
		}
		obj[info.level - 1].transform.Find("select").gameObject.GetComponent<UISprite>().gameObject.SetActive(true);
		// Remaining HP is maxHP minus the damage dealt, floored at 0, and the bar fills by its
		// ratio to maxHP.
		info.currHP = (long)info.maxHP - info.currAttackHP;
		if (info.currHP < 0)
		{
			info.currHP = 0;
		}
		currHp.text = string.Format("HP:{0}", info.currHP);
		hplength.fillAmount = info.currHP / info.maxHP;
		// The lock checks run in order and later ones override earlier ones. A level is unlocked
		// if isOpen or its predecessor is passed. It is relocked with mountain_need_move whenever
		// the predecessor is unpassed, even when isOpen. Level 1 stays locked with
		// mountain_need_speed until isOpen.
		if (isOpen || (info.level > 1 && info.GetPre().passed))
		{
			instance.lockSp.gameObject.SetActive(false);
			instance.lockedDesc.gameObject.SetActive(false);
		}

		if (info.level > 1 && !info.GetPre().passed)
		{
			instance.lockSp.gameObject.SetActive(true);
			instance.lockedDesc.gameObject.SetActive(true);
			instance.lockedDesc.text = TxtReader.LocalString("mountain_need_move");
		}
		if (info.level == 1 && !isOpen)
		{
			instance.lockSp.gameObject.SetActive(true);
			instance.lockedDesc.gameObject.SetActive(true);
			instance.lockedDesc.text = TxtReader.LocalString("mountain_need_speed");
		}

		if (MountainCtr.instance != null)
		{
			// Removes every child of MountainCtr's mountainBtn except the one named effect before
			// MountainCtr redraws.
			foreach (Transform item in MountainCtr.instance.mountainBtn.transform)
			{
				if (!item.name.Equals("effect"))
				{
					Destroy(item.gameObject);
				}
			}
			// isFinal hides the reward button and the monument, overriding the settings made
			// above.
			if (MountainCtr.instance.isFinal)
			{
				baiji.gameObject.SetActive(false);
				momument.gameObject.SetActive(false);
			}
			MountainCtr.instance.effect.gameObject.SetActive(false);
			MountainCtr.instance.Redraw();
		}
	}

	public void momumentTransform()
	{
		if (info.level % 5 == 0)
		{
			passData.transform.localRotation = Quaternion.Euler(new Vector3(2, 40, -10));
			passData.transform.localPosition = new Vector3(5, -35, 0);
		}
		else
		{
			passData.transform.localRotation = Quaternion.Euler(new Vector3(5, 50, -15));
			passData.transform.localPosition = new Vector3(24, -60, 0);
		}
	}

	void getNext()
	{
		if (!isOpen)
		{
			return;
		}
		// Moves one page left. Refused when not open, during a move, when level 50 is selected, or
		// when the scroll is already at the last page computed from the visible buttons.
		direction = -1;
		if (!isMoving)
		{
			return;
		}
		if (info.level == 50)
		{
			return;
		}
		int count = 0;
		foreach (GameObject item in obj)
		{
			if (item.activeInHierarchy)
			{
				count++;
			}
		}
		if (scrollView.transform.localPosition.x <= -155 - (count / 5 - 1) * 400)
		{
			return;
		}
		isMoving = false;
		StartCoroutine("move");
	}

	void getPre()
	{
		if (!isOpen)
		{
			return;
		}
		direction = 1;
		if (!isMoving)
		{
			return;
		}
		// -155 is the first page, so previous does nothing there.
		if (scrollView.transform.localPosition.x >= -155 - 0)
		{
			return;
		}
		isMoving = false;
		StartCoroutine("move");
	}

	IEnumerator move()
	{
		// Springs the panel one 400-unit page in direction, then keeps isMoving false for 1.5
		// seconds so taps cannot stack moves.
		SpringPanel.Begin(scrollView.gameObject, new Vector3(direction * 400, 0, 0) + scrollView.transform.localPosition, 5);
		yield return new WaitForSeconds(1.5f);
		isMoving = true;
		StopCoroutine("move");
	}

	void changeMountain()
	{
		if (info == null)
		{
			return;
		}
		moutainB.spriteName = info.show;
		string bg;
		string f;
		// Levels come in bands of five that share a background and foreground sprite; levels 46
		// and above fall through to b3 and d6.
		if (info.level < 6)
		{
			bg = "b1";
			f = "d1";
		}
		else if (info.level >= 6 && info.level < 11)
		{
			bg = "b1";
			f = "d2";
		}
		else if (info.level >= 11 && info.level < 16)
		{
			bg = "b1";
			f = "d3";
		}
		else if (info.level >= 16 && info.level < 21)
		{
			bg = "b1";
			f = "d4";
		}
		else if (info.level >= 21 && info.level < 26)
		{
			bg = "b1";
			f = "d5";
		}
		else if (info.level >= 26 && info.level < 31)
		{
			bg = "b2";
			f = "d2";
		}
		else if (info.level >= 31 && info.level < 36)
		{
			bg = "b2";
			f = "d5";
		}
		else if (info.level >= 36 && info.level < 41)
		{
			bg = "b2";
			f = "d4";
		}
		else if (info.level >= 41 && info.level < 46)
		{
			bg = "b2";
			f = "d6";
		}
		else
		{
			bg = "b3";
			f = "d6";
		}

		this.bg.spriteName = bg;
		mountainArea.spriteName = f;
	}

	void getReward()
	{
		// Only passed levels qualify, and only while no reward animation is running; Redraw shows
		// baiji only while the reward is unclaimed.
		if (!info.passed || onRewardGetting)
		{
			return;
		}
		baiji.gameObject.transform.Find("prompt").gameObject.SetActive(false);
		// Adds 20% of the level's currCost to HistoryCount, truncated. Coins are 4 for ordinary
		// levels and 6 + (level/5 - 1)*2 for milestones, so level 15 gives 6 + 2*2 = 10.
		Factory.HistoryCount += (ulong)(info.currCost * 0.2);
		Factory.Coin += (ulong)((info.level % 5 == 0) ? (6 + (info.level / 5 - 1) * 2) : 4);
		// Speed bonus: levels 1 to 3 give 500*2^(level-1), that is 500, 1000 and 2000; level 4
		// gives 6000 and level 5 gives 20000; levels 6 to 8 give 10000 + (level-6)*5000; level 9
		// gives 30000; level 10 gives 100000 and level 11 gives 40000. From level 12 on,
		// milestones give 150000 and other levels 50000. rewardeffect repeats these formulas for
		// display, so both must change together.
		if (info.level < 4)
		{

			Factory.baijiSpeedAdd += (long)(Mathf.Pow(2, info.level - 1) * 500);
		}
		else if (info.level == 4 || info.level == 5)
		{
			Factory.baijiSpeedAdd += (info.level == 4) ? 6000 : 20000;
		}
		else if (info.level > 5 && info.level < 10)
		{
			Factory.baijiSpeedAdd += (info.level == 9) ? 30000 : (10000 + (info.level - 6) * 5000);
		}
		else if (info.level == 10 || info.level == 11)
		{
			Factory.baijiSpeedAdd += (info.level == 10) ? 100000 : 40000;
		}
		else
		{
			Factory.baijiSpeedAdd += (info.level % 5 == 0) ? 150000 : 50000;
		}

		// StartCoroutine runs rewardeffect up to its first yield at once, so onRewardGetting is
		// already true when this method returns.
		StartCoroutine("rewardeffect");
		info.isGetReward = true;
		obj[info.level - 1].transform.Find("rewardflag").gameObject.SetActive(false);
	}

	IEnumerator rewardeffect()
	{
		// Each of the three floating labels starts at (0,-50), fades over 1 second and rises 100
		// units over 1.5 seconds, and the labels start 0.5 seconds apart. All of them are hidden
		// and the flag is cleared 1.5 seconds after the start, before the last tweens finish.
		onRewardGetting = true;
		Vector3 pos = new Vector3(0, -50, 0);
		baiji.gameObject.SetActive(false);
		rewardson.gameObject.SetActive(true);
		rewardson.alpha = 1;
		rewardson.gameObject.transform.localPosition = pos;
		rewardson.gameObject.GetComponentInChildren<UILabel>().text = string.Format("+{0}", (long)(info.currCost * 0.2));
		TweenAlpha.Begin(rewardson.gameObject, 1, 0);
		TweenPosition.Begin(rewardson.gameObject, 1.5f, new Vector3(0, 100, 0) + rewardson.gameObject.transform.localPosition);
		yield return new WaitForSeconds(0.5f);

		rewardcoin.gameObject.SetActive(true);
		rewardcoin.alpha = 1;
		rewardcoin.gameObject.transform.localPosition = pos;
		int red = (info.level % 5 == 0) ? (6 + (info.level / 5 - 1) * 2) : 4;
		rewardcoin.gameObject.GetComponentInChildren<UILabel>().text = string.Format("+{0}", red);
		TweenAlpha.Begin(rewardcoin.gameObject, 1, 0);
		TweenPosition.Begin(rewardcoin.gameObject, 1.5f, new Vector3(0, 100, 0) + rewardcoin.gameObject.transform.localPosition);
		yield return new WaitForSeconds(0.5f);

		rewardspeed.gameObject.SetActive(true);
		rewardspeed.alpha = 1;
		rewardspeed.gameObject.transform.localPosition = pos;
		int speedAdd = 0;
		if (info.level < 4)
		{

			speedAdd = (int)(Mathf.Pow(2, info.level - 1) * 500);
		}
		else if (info.level == 4 || info.level == 5)
		{
			speedAdd = ((info.level == 4) ? 6000 : 20000);
		}
		else if (info.level > 5 && info.level < 10)
		{
			speedAdd = ((info.level == 9) ? 30000 : (10000 + (info.level - 6) * 5000));
		}
		else if (info.level == 10 || info.level == 11)
		{
			speedAdd = ((info.level == 10) ? 100000 : 40000);
		}
		else
		{
			speedAdd = ((info.level % 5 == 0) ? 150000 : 50000);
		}
		rewardspeed.gameObject.GetComponentInChildren<UILabel>().text = string.Format("+{0}", speedAdd);

		TweenAlpha.Begin(rewardspeed.gameObject, 1, 0);
		TweenPosition.Begin(rewardspeed.gameObject, 1.5f, new Vector3(0, 100, 0) + rewardspeed.gameObject.transform.localPosition);
		yield return new WaitForSeconds(0.5f);
		rewardson.gameObject.SetActive(false);
		rewardcoin.gameObject.SetActive(false);
		rewardspeed.gameObject.SetActive(false);
		onRewardGetting = false;
	}
}
