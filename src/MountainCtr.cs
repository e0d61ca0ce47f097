/*
 * Turns taps on the current mountain into damage and moves play on when the mountain falls. Each
 * tap, or each auto-attack tick, starts the shake coroutine. It derives damage from Factory.Total
 * times rate, applies the active skill multipliers and a critical roll, adds the damage to the
 * mountain's accumulated damage and redraws the HP bars and floating damage labels. When HP
 * reaches zero, the mountain is marked passed and one of three things happens: the monument is
 * shown, play jumps to the next mountain while a skill keeps running, or the scripted final
 * sequence plays at level 50. OnSkillUse starts skill coroutines that share flags such as OnAdd,
 * onBaoji, isUsing and baojiTemp with shake; resetSkill clears those flags during Redraw when no
 * skill is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MountainCtr : MonoBehaviour {
 
	public Button mountainBtn;
	
	public GameObject arraw;
	
	public UISprite effect;
	
	public string[] effstr;

	/// <summary>
	/// Counts taps during the newbie CLICK_ATTMOUNTAIN step; since the threshold is one, the first
	/// tap advances the step and resets it to 0.
	/// </summary>
	public static int attTimes = 0;

	/// <summary>
	/// Index (0–3) of the last timed skill started; skill 5 uses it to pick which button's cooldown
	/// mask to clear.
	/// </summary>
	public static int lastButton { get; set; }

	/// <summary>
	/// Set in Awake, so it refers to the most recently awoken controller.
	/// </summary>
	public static MountainCtr instance;

	public GameObject showHPcost;

	public GameObject showHPcostN;

	public Transform showHProot;

	/// <summary>
	/// Armed by skill 4 and consumed by the next OnSkillUse call, which flags that skill's entry
	/// (index+1000) as doubled.
	/// </summary>
	bool valueAdd2 = false;

	bool speedAdd = false;

	bool onBaoJiMove = false;

	bool OnAdd = false;

	/// <summary>
	/// While true, shake reloads baojiTemp from the base baoji each tap; doubleAtk sets it false so
	/// its boosted chance is not overwritten.
	/// </summary>
	bool onBaoji = true;
	
	
	/// <summary>
	/// Set on the killing tap to hide that tap's damage label; newFlagCancle clears it 0.3 seconds
	/// later.
	/// </summary>
	bool isHP0 = false;

	bool isHPshow = false;
	
	/// <summary>
	/// Fraction of Factory.Total spent per tap, e.g. a Total of 50000 gives attson 50; the "{0:P}"
	/// format shows it as a percentage.
	/// </summary>
	float rate = 0.001f;

	public UILabel currHPlab;

	public UILabel hpLengthCount;

	public UIProgressBar hplength;

	public UIProgressBar hplength2;

	public UIProgressBar hplength3;

	public UILabel lastcurrATK;

	public UILabel lastcurrCost;

	public float attson
	{
		get
		{
			return Factory.Total*rate;
		}
		
	}


	public float addition
	{
		get
		{
			// Damage multiplier while skill 1001 is active, e.g. level 3 gives ×4.
			return 1+Factory.mountSkills[1001].level;
		}
	}
	
	/// <summary>
	/// Effective critical chance for this tap, compared with a uniform roll in [0,1], so 0.25 makes
	/// about one tap in four critical.
	/// </summary>
	float baojiTemp;

	public static float baoji{get;set;}

	public long attHP{get;set;}

	/// <summary>
	/// Written each second by costADD as skillValue times its doubling factor, and set to -1 when
	/// that skill ends; resetSkill and costADD's start put it back to 0.
	/// </summary>
	public static int speedUpCount;


	public static float achivementAddAtk{get;set;}

	public static float achivementAddBaoji{get;set;}

	public static int achivementclickTimes {get;set;}

	public static int achivementbaojiTimes {get;set;}

	/// <summary>
	/// Raw taps since the last checkClickTimes snapshot; achivementclickTimes receives the
	/// snapshot.
	/// </summary>
	public static int achivementclick = 0;

	public static bool achivementclickAdd = false;

	public static int achivementbaoji = 0;

	public static float achivementCost {get;set;}

	#region final
	public GameObject FinalMask;
	/// <summary>
	/// True during the level 50 sequence; Redraw keeps the mountain button visible while it is set,
	/// even though the mountain has been passed.
	/// </summary>
	public bool isFinal = false;
	public UILabel[] say;
	public Transform finalBg;
	public Transform finalMan;
	/// <summary>
	/// Lines are shown in pairs by FinalMountainShow, said[count] on say[0] and said[count+1] on
	/// say[1] for even counts from 0 to 10.
	/// </summary>
	string[] said = {
		"歐~原來網路的速度已經以MB計算啦?","哇~原來馬水扁已經放出來了呀?", "喔喔喔喔!!!!原來電磁波照久了會長瘤呀!?", "什麼!?老子還在看圖片，外面已經在看步兵片啦!?",
	                "光速下載中…請耐心等待~~~~","波多野之怒  已下載500MB / 尚餘500MB (50%)", "波多野之怒  已下載950MB / 尚餘50MB (95%)",
	                "波多野之怒  已下載999.85MB / 尚餘不到1MB (99%)","網路已經中斷(無回應)", "老子褲子都脫了!!!!這是什麼鬼??E04 !!!",
			"(迷之音:你沒聽說，一山還有一山高，一代還有一代代嗎?)" ,"為了心愛的波多野，沒有東西可以擋得住我的!!!!!!"                                                                                                                        
	};
	#endregion

	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () 
	{
		// Every tap on the mountain button goes through OnMoutain.
		mountainBtn.eClick += new ClickCallback(delegate(GameObject target)
		{
			OnMoutain();
		});
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Ignores the tap if the previous mountain is not passed, or if this is level 1 and
	/// Mountain.isOpen is false.
	/// </summary>
	void OnMoutain()
	{
		
		if(Mountain.instance.info.level>1&&!Mountain.instance.info.GetPre().passed)
		{
			return;
		}
		if(Mountain.instance.info.level==1&&!Mountain.isOpen)
		{
			return;
		}

		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		// The touch point goes from screen to world through the UI camera, then into the button's
		// local space, before being used as the hit effect's local position.
		Vector3 tmpP = new Vector3(touch.pos.x,touch.pos.y,0);
		tmpP = UICamera.mainCamera.ScreenToWorldPoint(tmpP);
		tmpP = mountainBtn.gameObject.transform.InverseTransformPoint(tmpP);
		effect.gameObject.transform.localPosition = tmpP;
		
		if(NewBie.step==NewBieStep.CLICK_ATTMOUNTAIN)
		{
			attTimes++;
			NewBie.Redraw();
			if(attTimes >=1)
			{
				NewBie.step = NewBieStep.CLICK_STORE2;
				NewBie.Redraw();
				Factory.mountSkills[1000].isOpen = true;
				attTimes = 0;
			}
			
		}

		// Starting the coroutine by name lets the skill coroutines fire many overlapping taps.
		StartCoroutine("shake");
	}

	IEnumerator shake()
	{
		achivementclick++;

		StartCoroutine("checkClickTimes");
		// isCalculate makes sure the per-mountain seconds counter starts only once, on the first
		// tap while HP remains.
		if(Mountain.instance.info.currHP>0&&isCalculate)
		{
			StartCoroutine("passedTime");
			isCalculate = false;
		}
		StartCoroutine("playEffect");
		int flag = Random.Range(0,4);
		// Outside doubleAtk, the critical chance is refreshed from the base value on every tap.
		if(onBaoji)
		{
			baojiTemp = baoji;
		}
		float rnd = Random.Range(0f,1f);

		// Each (long) cast truncates. Example: Total 100000 gives 100; OnAdd with skill 1001 at
		// level 2 makes 300; onDouble makes 600; achivementAddAtk 0.5 adds 50 for 650; a critical
		// at 2+0+0 gives 1300.
		attHP = (long)attson;

		if(OnAdd)
		{
			attHP =  (long)(attHP*addition);
			if(Factory.mountSkills[1001].onDouble)
				attHP = attHP*2;
		}

		// The achievement bonus is computed from the base attson, not from the skill-boosted
		// damage.
		attHP += (long)(attson*achivementAddAtk);

		GameObject hp;

		// Critical hits multiply by 2 plus the achievement and skill critical bonuses, use the
		// showHPcost label prefab and count toward the per-second critical tally.
		if(rnd<baojiTemp)
		{
			onBaoJiMove = true;
			attHP = (long)(attHP*(2+achivementAddBaoji+skillAddBaoji));
			hp=Util.InstantiateLayer(showHPcost,showHProot);
			achivementbaoji++;
			StartCoroutine("checkBaojiTimes");
		}
		else
		{
			hp=Util.InstantiateLayer(showHPcostN,showHProot);
		}
		lastcurrATK.text = Util.changeNumber(attHP);
		
		lastcurrCost.text = string.Format("{0:P}",rate);

		Mountain.instance.info.currAttackHP += attHP;
		// HP is always rederived from maxHP minus the accumulated damage rather than decremented,
		// so currAttackHP is the real progress value. It can go past maxHP, which makes currHP
		// zero or negative on the killing tap.
		Mountain.instance.info.currHP = (long)Mountain.instance.info.maxHP - Mountain.instance.info.currAttackHP;

		// Cost records only the base attson per tap, whatever the multipliers; it is what the
		// monument reports as consumed.
		Mountain.instance.info.currCost+=(long)attson;
		Factory.HistoryCost+=(ulong)attson;

		// Equals rate whenever Factory.Total is nonzero, since attson is Total*rate.
		achivementCost = attson / Factory.Total;

		// Killing tap: the timer stops, HP is clamped to 0 and the mountain is marked passed.
		if(Mountain.instance.info.currHP<=0)
		{
			StopCoroutine("passedTime");
			isCalculate = true;
			SoundPlay.Stop();
			Mountain.instance.info.passed = true;
			Mountain.instance.info.currHP = 0;
			isHP0 = true;
			// The next mountain's new flag is shown only the first time it is unlocked, because
			// isNew is cleared right after.
			if(Mountain.instance.info.GetNext()!=null)
			{
				if(Mountain.instance.info.GetNext().isNew)
					StartCoroutine("startShowFlag");
				Mountain.instance.info.GetNext().isNew = false;
			}
			// With no skill running, or on level 50, play stops on this mountain and auto-attack
			// ends. Otherwise the running skill carries over: info moves to the next mountain and
			// the controller redraws.
			if(!isUsing||Mountain.instance.info.level==50)
			{
				StopCoroutine("autoAtt");
				isUsing = false;
				Factory.mountSkills[1000].onDouble = false;
				Factory.mountSkills[1000].onUse = false;
				if(Mountain.instance.info.level!=50)
					mountainBtn.gameObject.SetActive(false);
				else
					StartCoroutine("FinalMountainShow");
				Mountain.instance.baiji.gameObject.SetActive(true);
				if(Mountain.instance.info.level==1)
					Mountain.instance.baiji.gameObject.transform.Find("prompt").gameObject.SetActive(true);
				Mountain.instance.momument.gameObject.SetActive(true);
				// Every fifth level, which also uses the three-segment HP bar, gets the other
				// monument sprite.
				Mountain.instance.momument.spriteName = Mountain.instance.info.level%5==0?"z6":"z5";
				// timeCost is the number of seconds counted by passedTime; currCost is the sum of
				// base attson over all taps.
				Mountain.instance.passData.text = string.Format("總耗時：\n{0}秒\n消耗兒孫：\n{1}",Mountain.instance.info.timeCost,Util.changeNumber(Mountain.instance.info.currCost));
				Mountain.instance.momumentTransform();

			}
			else
			{
				if(Mountain.instance.info.GetNext()!=null)
				{
					Mountain.instance.info = Mountain.instance.info.GetNext();
				}
				// The scroll view slides 400 units left when play arrives at levels 6, 11 and so
				// on up to 46.
				if(Mountain.instance.info.level<49&&Mountain.instance.info.level%5==1)
				{
					SpringPanel.Begin(Mountain.instance.scrollView.gameObject,Mountain.instance.scrollView.transform.localPosition+new Vector3(-400,0,0),5f);
				}
				Mountain.instance.Redraw();
			}

			Factory.CheckAchievement();

			hplength3.gameObject.SetActive(false);
			hpLengthCount.gameObject.SetActive(false);
			// Same 0.3 second delay as startShowFlag's wait; redraws and clears isHP0 afterwards.
			Invoke("newFlagCancle",0.3f);
			StartCoroutine("monumentEffect");
		}

		currHPlab.text = string.Format("HP:{0}",Mountain.instance.info.currHP);
		// Levels divisible by 5 use the three-segment bar; all others use a single bar.
		if(Mountain.instance.info.level%5!=0)
		{
			checkHPLength2();
		}
		else
		{
			checkHPLength();
		}
		
		if(isHP0)
		{
			hp.SetActive(false);
		}

		if(!isHP0)
		{
			hp.GetComponentInChildren<UILabel>().text = string.Format("-{0}",Util.changeNumber(attHP));
			hp.SetActive(false);
			// The label is switched off and on again so that DamegeCtr.Begin restarts on a fresh
			// activation.
			if(hp!=null)
			{
				hp.SetActive(true);
				hp.GetComponent<DamegeCtr>().Begin();
			}

			// A critical hit also shakes the background and the mountain area; a normal hit only
			// moves the button.
			if(onBaoJiMove)
			{
				StartTween(Mountain.instance.bg.gameObject);
				StartTween(Mountain.instance.mountainArea.gameObject);
				StartTween(mountainBtn.gameObject);
			}
			else
			{
				StartTween(mountainBtn.gameObject);
			}
			
			
		}
		yield return new WaitForSeconds(0.5f);
		// After half a second the mountain area is snapped back to its resting position, undoing
		// any tween offset.
		Mountain.instance.mountainArea.transform.localPosition = new Vector3(40,-46,0);

		onBaoJiMove = false;
	}

	/// <summary>
	/// Does nothing while either tween on the object is still running, so rapid taps do not restart
	/// a motion halfway. The mountain button only ever gets the position tween, never the alpha
	/// one.
	/// </summary>
	public void StartTween(GameObject go)
	{
		TweenPosition tp = go.GetComponent<TweenPosition>();
		TweenAlpha ta = go.GetComponent<TweenAlpha>();
		if((tp!=null&&tp.enabled)||(ta!=null&&ta.enabled))
		{
			return;
		}

		if(tp!=null)
		{
			tp.ResetToBeginning();
			tp.enabled = true;

		}
		if(go.Equals(mountainBtn.gameObject))
		{
			return;
		}
		if(ta!=null)
		{
			ta.ResetToBeginning();
			ta.enabled = true;
		}
			
	}


	/// <summary>
	/// Restarts position (switched to ping-pong), scale and alpha tweens together; the final
	/// sequence uses it on the mountain button.
	/// </summary>
	public void StartTween2(GameObject go)
	{
		TweenAlpha ta = go.GetComponent<TweenAlpha>();
		TweenScale ts = go.GetComponent<TweenScale>();
		TweenPosition tp = go.GetComponent<TweenPosition>();
		
		if(tp!=null)
		{
			tp.style = UITweener.Style.PingPong;
			tp.ResetToBeginning();
			tp.enabled = true;
		}

		if(ts!=null)
		{
			ts.ResetToBeginning();
			ts.enabled = true;
		}

		if(ta!=null)
		{
			ta.ResetToBeginning();
			ta.enabled = true;
		}
		
	}



	/// <summary>
	/// Set by every running skill loop each tick. It decides whether a kill advances straight to
	/// the next mountain and whether Redraw resets skill state.
	/// </summary>
	public bool isUsing = false;

	/// <summary>
	/// Indices 0–3 start timed skills, 4 arms the doubling for the next skill, and 5 clears the
	/// last timed skill's cooldown. For example, using 4 and then 2 flags
	/// mountSkills[1002].onDouble before doubleAtk starts, so it doubles from its first tick.
	/// </summary>
	public void OnSkillUse(int index)
	{
		if(NewBie.step_notify ==NewBieStep.CLICK_USESKILL)
		{
			NewBie.step_notify = NewBieStep.END;
			NewBie.step = NewBieStep.END;
			NewBie.Redraw();
		}

		if(valueAdd2)
		{
			valueAdd2 = false;
			Factory.mountSkills[index+1000].onDouble = true;
			Factory.mountSkills[1004].onUse = false;
		}
		switch(index)
		{
			
		case 0:
			StartCoroutine("autoAtt");
			break;
		case 1:
			StartCoroutine("attATK");
			break;
		case 2:
			StartCoroutine("doubleAtk");
			break;
		case 3:
			StartCoroutine("costADD");
			break;
		case 4:
			skillValueAdd();
			break;
		case 5:
			// With no valid lastButton, skill 5 returns early and leaves lastButton as it was.
			if(lastButton>=0)
			{
				clearTime();
				Factory.mountSkills[1005].onUse = false;
			}
			else
				return;
			break;
			
		}

		// Only timed skills are recorded, so skills 4 and 5 never become the target of a later
		// clear.
		if(index<4)
			lastButton = index;
	}

	/// <summary>
	/// True when passedTime is not running; shake starts the timer and clears this, and a kill or
	/// autoAtt sets it back.
	/// </summary>
	public bool isCalculate = true;
	
	/// <summary>
	/// Runs until a wall-clock deadline of duration seconds. Each pass fires deal shakes and then
	/// waits deal/(skillValue*add), so taps arrive at about skillValue*add per second. The
	/// remaining time is re-read only after about a second of waits has built up.
	/// </summary>
	IEnumerator autoAtt()
	{

		Factory.mountSkills[1000].onUse = true;

		achivementclickAdd = true;

		System.DateTime time = System.DateTime.Now.AddSeconds(Factory.mountSkills[1000].duration);
		
		System.TimeSpan timespan = time - System.DateTime.Now;


		double timeCount = 0;
		int add = 1;
		int count = 0;
		// Stops and re-arms the mountain timer so the next shake starts it again.
		StopCoroutine("passedTime");
		isCalculate = true;


		while(true)
		{
			// Two taps per pass once skill 1000 is above level 10 on mountains above level 20;
			// doubling raises this to four taps and halves the wait per tap.
			int deal = Factory.mountSkills[1000].level > 10 &&Mountain.instance.info.level >20 ? 2 : 1;
			

			isUsing = true;
			effect.gameObject.transform.localPosition = new Vector3(-20,0,0);

			if(Factory.mountSkills[1000].onDouble)
			{
				add = 2;
				deal = 4;
			}


			for(int i =0;i<deal;i++)
			{
				StartCoroutine("shake");
				count++;
			}
			
			if(!Factory.mountSkills[1000].onUse)
				isUsing = false;
			
			timeCount += deal/(Factory.mountSkills[1000].skillValue*add);
			
			
			float t = deal/(Factory.mountSkills[1000].skillValue*add);
			yield return new WaitForSeconds(t);
			
			if(timeCount>=1f)
			{
				achivementclickAdd = true;
				timeCount = 0;
				timespan = time - System.DateTime.Now;
			}
			
			// Only the minutes and seconds of the remaining span are read.
			if(timespan.Seconds+timespan.Minutes*60<=0)
			{
				achivementclickAdd = false;

				Factory.mountSkills[1000].onDouble = false;
				isUsing = false;
				Factory.mountSkills[1000].onUse = false;
				StopCoroutine("autoAtt");
			}
			
		}
	}

	/// <summary>
	/// Keeps OnAdd set, so shake multiplies damage by addition, for duration one-second ticks.
	/// </summary>
	IEnumerator attATK()
	{
		Factory.mountSkills[1001].onUse = true;
		int count = 0;
		OnAdd = true;
		while(true)
		{
			count++;
			isUsing = true;

			if(!Factory.mountSkills[1001].onUse)
				isUsing = false;

			yield return new WaitForSeconds(1f);
			if(count>=Factory.mountSkills[1001].duration)
			{
				OnAdd = false;				
				isUsing = false;
				Factory.mountSkills[1001].onDouble = false;
				Factory.mountSkills[1001].onUse = false;
				StopCoroutine("attATK");
			}
			
		}
	}

	/// <summary>
	/// Extra critical multiplier used by shake, set only by doubleAtk at skill level 11 or higher
	/// and reset to 0 when it ends.
	/// </summary>
	public static float skillAddBaoji = 0f;
	/// <summary>
	/// Overrides baojiTemp each second. Below level 11, skillValue is added to the chance; from
	/// level 11 the chance is fixed at 0.5 (times add) plus baoji, e.g. 0.1 base gives 0.6, and
	/// skillValue feeds the critical multiplier instead.
	/// </summary>
	IEnumerator doubleAtk()
	{
		Factory.mountSkills[1002].onUse = true;
		int count = 0;
		int add = 1;
		onBaoji = false;

		while(true)
		{
			isUsing = true;
			
			if(Factory.mountSkills[1002].onDouble)
				add = 2;
			count++;

			if(!onBaoji)
			{
				if(Factory.mountSkills[1002].level<11)
				{
					baojiTemp = (Factory.mountSkills[1002].skillValue*add+baoji);
				}
				else
				{
					baojiTemp = (0.50f*add+baoji);
					skillAddBaoji = (Factory.mountSkills[1002].skillValue*add);

				}

			}

			if(!Factory.mountSkills[1002].onUse)
				isUsing = false;

			yield return new WaitForSeconds(1f);
			if(count>=Factory.mountSkills[1002].duration)
			{
				baojiTemp = baoji;
				onBaoji = true;
				Factory.mountSkills[1002].onDouble = false;
				isUsing = false;
				skillAddBaoji = 0;
				Factory.mountSkills[1002].onUse = false;
				StopCoroutine("doubleAtk");
			}
			
		}
	}

	IEnumerator costADD()
	{
		int count = 0;
		speedAdd = true;
		int add = 1;
		speedUpCount = 0;
		Factory.mountSkills[1003].onUse = true;
		while(true)
		{
			count++;
			isUsing = true;
			if(!Factory.mountSkills[1003].onUse)
				isUsing = false;
			if(Factory.mountSkills[1003].onDouble)
				add = 2;

			// Once speedUpCount is -1 it is no longer overwritten here.
			if(speedUpCount!=-1)
			speedUpCount = (int)Factory.mountSkills[1003].skillValue*add;


			yield return new WaitForSeconds(1f);
			if(count>=Factory.mountSkills[1003].duration)
			{
				speedAdd = false;
				Factory.mountSkills[1003].onDouble = false;
				isUsing = false;
				speedUpCount = -1;
				Factory.mountSkills[1003].onUse = false;
				StopCoroutine("costADD");
			}
			
		}
	}

	void skillValueAdd()
	{
		valueAdd2 = true;
	}

	/// <summary>
	/// Clears the cooldown mask on the button recorded in lastButton.
	/// </summary>
	void clearTime()
	{
		skill[lastButton].GetComponent<MoutainSkillCtr>().ClearMask();
	}

	/// <summary>
	/// The first four entries are the timed skill buttons that resetSkill and clearTime work on.
	/// </summary>
	public List<Button> skill = new List<Button>();

	public List<Vector3> hpUp= new List<Vector3>();

	public List<Vector3> hpDown= new List<Vector3>();

	/// <summary>
	/// One second after a tap, this copies the tap count for the achievement check and then resets
	/// it. While auto-attack is doubled, the count is replaced by skillValue*2.
	/// </summary>
	IEnumerator checkClickTimes()
	{
		while(true)
		{
			yield return new WaitForSeconds(1f);
			achivementclickTimes = achivementclick;
			if(achivementclickAdd)
			{
				if(Factory.mountSkills[1000].onDouble)
					achivementclickTimes = (int)Factory.mountSkills[1000].skillValue*2;
					
				achivementclickAdd = false;
			}
			
			Factory.CheckAchievement();
			achivementclick = 0;
			StopCoroutine("checkClickTimes");
		}
	}

	IEnumerator checkBaojiTimes()
	{
		while(true)
		{
			yield return new WaitForSeconds(1f);
			achivementbaojiTimes = achivementbaoji;
			Factory.CheckAchievement();
			achivementbaoji = 0;
			StopCoroutine("checkBaojiTimes");
		}
	}


	/// <summary>
	/// Counts up before its first wait, so a mountain cleared within its first second records 1.
	/// </summary>
	IEnumerator passedTime()
	{
		while(true)
		{
			Mountain.instance.info.timeCost++;
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Shows effstr frames 0.05 seconds apart and hides the effect after five frames, about a
	/// quarter of a second.
	/// </summary>
	IEnumerator playEffect()
	{
	
		int count = 0;
		effect.gameObject.SetActive(true);
		while(true)
		{
			foreach(string s in effstr)
			{
				effect.spriteName = s;
				count++;
				yield return new WaitForSeconds(0.05f);
				if(count>=5)
				{
					effect.gameObject.SetActive(false);
					StopCoroutine("playEffect");
				}
			}
		}
	}

	/// <summary>
	/// The monument starts at 2.5× scale and transparent, then after 0.2 seconds shrinks to normal
	/// in 0.1 seconds and fades in over one second.
	/// </summary>
	IEnumerator monumentEffect()
	{
		TweenScale.Begin(Mountain.instance.momument.gameObject,0.01f,new Vector3(2.5f,2.5f,1));
		TweenAlpha.Begin(Mountain.instance.momument.gameObject,0.01f,0);
		yield return new WaitForSeconds(0.2f);
		TweenScale.Begin(Mountain.instance.momument.gameObject,0.1f,new Vector3(1,1,1));
		TweenAlpha.Begin(Mountain.instance.momument.gameObject,1f,1);
	}

	void newFlagCancle()
	{
		Mountain.instance.Redraw();
	
		Operate.UpdateStoreFlag();
		isHP0 = false;
		CancelInvoke("newFlagCancle");
	}

	/// <summary>
	/// Turns on the new flag of obj at the current level index. After 0.3 seconds it clears every
	/// flag if a skill is running, otherwise every flag except that one.
	/// </summary>
	IEnumerator startShowFlag()
	{	
		Mountain.instance.obj[Mountain.instance.info.level].transform.Find("newflag").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		if(isUsing)
		{
			foreach(GameObject go in Mountain.instance.obj)
			{
				go.transform.Find("newflag").gameObject.SetActive(false);
				
			}
			
		}
		else
		{
			foreach(GameObject go in Mountain.instance.obj)
			{
				if(!go.Equals(Mountain.instance.obj[Mountain.instance.info.level]))
				go.transform.Find("newflag").gameObject.SetActive(false);
				
			}
		}

	}

	void monntainPassedEffect()
	{

	}

	/// <summary>
	/// Resets the background, clears skill state unless a skill is running, rederives HP clamped at
	/// 0 and redraws the bars. It then shows the button only for an unpassed mountain or during the
	/// final sequence, and unlocks skills.
	/// </summary>
	public void Redraw()
	{
		Mountain.instance.bg.transform.localPosition = Vector3.zero;

		if(!isUsing)
		{
			resetSkill();
		}
		Mountain.instance.info.currHP = (long)Mountain.instance.info.maxHP - Mountain.instance.info.currAttackHP;
		if(Mountain.instance.info.currHP<0)
		{
			Mountain.instance.info.currHP=0;
		}		
		currHPlab.text = string.Format("HP:{0}",Mountain.instance.info.currHP);

		if(Mountain.instance.info.level%5==0)
		{
			// Example with maxHP 300: HP 250 fills the first bar to (250−200)/100 = 0.5 with "X3";
			// HP 150 fills the second bar to 0.5 with "X2"; HP 50 fills the third to 0.5 with
			// "X1".
			if(Mountain.instance.info.currHP>=Mountain.instance.info.maxHP*2f/3f)
			{
				hplength.value = (Mountain.instance.info.currHP - (Mountain.instance.info.maxHP*2f/3f))/(Mountain.instance.info.maxHP/3f);
				hplength2.value = 1;
				hplength3.value = 1;
				hpLengthCount.text = "X3";
			}
			
			else if(Mountain.instance.info.currHP<Mountain.instance.info.maxHP*2f/3f&&Mountain.instance.info.currHP>=Mountain.instance.info.maxHP*1f/3f)
			{
				hplength.value = 0;
				hplength2.value = (Mountain.instance.info.currHP - (Mountain.instance.info.maxHP*1f/3f))/(Mountain.instance.info.maxHP/3f);
				hplength3.value = 1;
				hpLengthCount.text = "X2";
			}
			else
			{
				hplength.value = 0;
				hplength2.value = 0;
				hplength3.value = Mountain.instance.info.currHP/(Mountain.instance.info.maxHP/3f);
				hpLengthCount.text = "X1";
			}
			// Bars at 0 are hidden, and the multiplier label disappears once the last bar is
			// empty.
			hpLengthCount.gameObject.SetActive(hplength3.value>0);
			hplength.gameObject.SetActive(!(hplength.value == 0));
			hplength2.gameObject.SetActive(!(hplength2.value == 0));
			hplength3.gameObject.SetActive(!(hplength3.value == 0));
		}
		else
		{
			checkHPLength2();
		}
		mountainBtn.gameObject.SetActive(!Mountain.instance.info.passed||isFinal);

		checkSkillOpen();




	}

	/// <summary>
	/// Clears every skill flag and hides the "usetime" overlays on the four timed buttons,
	/// refilling them for their next use.
	/// </summary>
	void resetSkill()
	{
		if(OnAdd)
			OnAdd = false;
		if(!onBaoji)
			onBaoji = true;
		if(speedAdd)
		{
			speedAdd = false;
			speedUpCount = 0;
		}

		if(achivementclickAdd)
		{
			achivementclickAdd = false;
		}


		for(int i = 0;i<4;i++)
		{
			skill[i].transform.Find("usetime").gameObject.GetComponent<UISprite>().fillAmount = 1;
			skill[i].transform.Find("usetime").gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Passing mountains 1, 5, 10, 20 and 25 unlocks skills 1001 to 1005 in that order.
	/// </summary>
	void checkSkillOpen()
	{
		if(Factory.mountains[1].passed)
		{
			Factory.mountSkills[1001].isOpen = true;
		}
		if(Factory.mountains[5].passed)
		{
			Factory.mountSkills[1002].isOpen = true;
		}
		if(Factory.mountains[10].passed)
		{
			Factory.mountSkills[1003].isOpen = true;
		}
		if(Factory.mountains[20].passed)
		{
			Factory.mountSkills[1004].isOpen = true;
		}
		if(Factory.mountains[25].passed)
		{
			Factory.mountSkills[1005].isOpen = true;
		}
	}

	/// <summary>
	/// Uses the same thirds as Redraw but only hides bars in the lower bands, without reactivating
	/// them or zeroing the first bar's value.
	/// </summary>
	void checkHPLength()
	{
		if(Mountain.instance.info.currHP>=Mountain.instance.info.maxHP*2f/3f)
		{
			hplength.value = (Mountain.instance.info.currHP - (Mountain.instance.info.maxHP*2f/3f))/(Mountain.instance.info.maxHP/3f);
			hplength2.value = 1;
			hplength3.value = 1;
			hpLengthCount.text = "X3";
		}
		
		else if(Mountain.instance.info.currHP<Mountain.instance.info.maxHP*2f/3f&&Mountain.instance.info.currHP>=Mountain.instance.info.maxHP*1f/3f)
		{
			hplength2.value = (Mountain.instance.info.currHP - (Mountain.instance.info.maxHP*1f/3f))/(Mountain.instance.info.maxHP/3f);
			hplength3.value = 1;
			hplength.gameObject.SetActive(false);
			hpLengthCount.text = "X2";
		}
		else
		{
			hplength.gameObject.SetActive(false);
			hplength2.gameObject.SetActive(false);
			hplength3.value = Mountain.instance.info.currHP/(Mountain.instance.info.maxHP/3f);
			hpLengthCount.text = "X1";
		}
	}

	/// <summary>
	/// Single-bar layout: the three-segment parts are hidden and one bar shows the ratio of current
	/// to maximum HP.
	/// </summary>
	void checkHPLength2()
	{
			hpLengthCount.gameObject.SetActive(false);
			hplength2.gameObject.SetActive(false);
			hplength3.gameObject.SetActive(false);
			hplength.value = Mountain.instance.info.currHP/Mountain.instance.info.maxHP;
			hplength.gameObject.SetActive(!(hplength.value == 0));
	}


	/// <summary>
	/// Level 50 ending. The button is made untappable through a zero-size collider, then the
	/// background shakes ten times while the button ping-pongs, switching to a single play at pass
	/// 8 so it settles. After the mask and notice come six dialogue pairs, the final strike, and a
	/// restore with Redraw.
	/// </summary>
	IEnumerator FinalMountainShow()
	{
		isFinal = true;
		SoundPlay.MoveMoutain();
 

		int count = 0;
		mountainBtn.gameObject.GetComponent<BoxCollider>().size = Vector3.zero;
		StartTween2(mountainBtn.gameObject);
		while(count<10)
		{
			count++;
			TweenPosition.Begin(Mountain.instance.bg.gameObject,0.1f,new Vector3(-70,35,0));
			yield return new WaitForSeconds(0.1f);
			TweenPosition.Begin(Mountain.instance.bg.gameObject,0.1f,new Vector3(70,-35,0));
			yield return new WaitForSeconds(0.1f);
			StartTween(Mountain.instance.mountainArea.gameObject);
			StartTween(mountainBtn.gameObject);
			if(count==8)
			{
				mountainBtn.gameObject.GetComponent<TweenPosition>().style = UITweener.Style.Once;
			}
		}
		Mountain.instance.bg.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds(1f);


		FinalMask.SetActive(true);
		yield return new WaitForSeconds(1f);
		say[2].gameObject.SetActive(true);
		yield return new WaitForSeconds(3f);


		count =0;
		// count runs 0, 2, … 10, giving six passes over the twelve lines.
		while(count<said.Length-1)
		{
			
			if(count ==0)
				yield return new WaitForSeconds(1f);
			// At pass 8 the background shake starts, a notice is shown briefly on say[2], and
			// after that pair the three figures freeze.
			if(count == 8)
			{
				StartCoroutine("zhendong");
				say[2].text = "請您至網路收訊較好的地方進行連線";
				say[2].transform.localPosition = new Vector3(0,350,0);
				say[2].GetComponent<TweenColor>().enabled = true;
				yield return new WaitForSeconds(2f);
				say[2].gameObject.SetActive(false);
				yield return new WaitForSeconds(2f);
			}
			if(count ==10)
			{
				yield return new WaitForSeconds(1.5f);
				say[0].color = Color.white;
			}
			say[0].text = said[count];
			StartTween(say[0].gameObject);
			yield return new WaitForSeconds(2f);

			SetColor(count);

			say[1].text = said[count+1];
			StartTween(say[1].gameObject);


			if(count == 10)
			{
				yield return new WaitForSeconds(1f);
			}
			else
			{
				yield return new WaitForSeconds(2f);
			}

			if(count == 8)
			{
				Amazed();
			}

			count +=2;
		}


		zhisouAtk();
		yield return new WaitForSeconds(2f);

		isFinal = false;
		FinalMask.SetActive(false);

		Mountain.instance.Redraw();
	}

	/// <summary>
	/// Shows Bg3 and hooks zhisouShow to the end of its position tween. While that tween runs,
	/// finalBg jitters between three x offsets every 0.04 seconds.
	/// </summary>
	IEnumerator zhendong()
	{
		finalBg.FindChild("Bg3").gameObject.SetActive(true);

		finalBg.FindChild("Bg3").gameObject.GetComponent<TweenPosition>().onFinished.Add(
			new EventDelegate(zhisouShow));

		while(finalBg.FindChild("Bg3").GetComponent<TweenPosition>().enabled)
		{
			TweenPosition.Begin(finalBg.gameObject,0.04f,new Vector3(-20,90,0));
			yield return new WaitForSeconds(0.04f);
			TweenPosition.Begin(finalBg.gameObject,0.04f,new Vector3(20,90,0));
			yield return new WaitForSeconds(0.04f);
			TweenPosition.Begin(finalBg.gameObject,0.04f,new Vector3(0,90,0));
			yield return new WaitForSeconds(0.04f);
		}
	}

	public void zhisouShow()
	{
		finalMan.FindChild("MAN4").gameObject.SetActive(true);
	}

	/// <summary>
	/// Swaps MAN4 to a fixed 440×330 frame with its frame animation off, and shows Bg4.
	/// </summary>
	public void zhisouAtk()
	{
		finalMan.FindChild("MAN4").GetComponent<UISprite>().SetDimensions(440,330);
		finalMan.FindChild("MAN4").localPosition = new Vector3(-10,-50,0);
		finalMan.FindChild("MAN4").GetComponent<FrameSprite>().enabled = false;
		finalMan.FindChild("MAN4").GetComponent<UISprite>().spriteName = "30041_1";
		finalBg.FindChild("Bg4").gameObject.SetActive(true);
	}

	void Amazed()
	{
		StopSonMove(finalMan.FindChild("MAN1").gameObject,"30001_1");
		StopSonMove(finalMan.FindChild("MAN2").gameObject,"30004_1");
		StopSonMove(finalMan.FindChild("MAN3").gameObject,"30100_3");
	}

	/// <summary>
	/// Stops the figure's movement and frame animation, sets a still sprite and resizes it to the
	/// sprite's pixel size.
	/// </summary>
	void StopSonMove(GameObject go,string spName)
	{
		go.GetComponent<TweenPosition>().enabled = false;
		go.GetComponent<FrameSprite>().enabled = false;
		go.GetComponent<UISprite>().spriteName = spName;
		go.GetComponent<UISprite>().MakePixelPerfect();
	}
	/// <summary>
	/// Only pass 10 recolors say[1], matching the white set on say[0] in the same pass.
	/// </summary>
	void SetColor(int color)
	{
		if(color ==10)
		say[1].color = Color.white;
	}
}
