/*
 * Holds the game's shared static state: produced, spent, eaten and coin counters, buildings,
 * items, achievements and mountain settings, written to and read from PlayerPrefs by Save and
 * Restore. Output is counted in pieces: PreSpeed is the rate in effect since time, Total adds the
 * output since then to the stored counts, and UpdateSpeed and Save fold that output into
 * HistoryCount before a new rate is taken. Reading CurrSpeed or Total has side effects, as they
 * can show one-time messages, move the NewBie guide and run CheckAchievement. The component's own
 * coroutines spawn people at the production rate and cut the pool back to what may be shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Factory : MonoBehaviour
{
	public static int IsFirstRun = 0;

	/// <summary>
	/// Set in Awake; MaxVisual and Product go through it, so they need Awake to have run.
	/// </summary>
	static Factory instance;
    /// <summary>
    /// People allowed on screen: index 0 always counts, and indexes 1 to 10 count only for
    /// buildings with an amount above 0.
    /// </summary>
    public int[] counts;
    public GameUI game;


    public static ulong ManualCount = 0;
    public static ulong HistoryCount = 0;
    public static ulong HistoryCost = 0;
    public static ulong EatCost = 0;
    public static ulong ShareCount = 0;
	static ulong _HistoryCoinCost = 0;
    static ulong _Coin = 0;

    /// <summary>
    /// Bit idx set means limit idx is lifted; IsLimit reports true while that bit is clear.
    /// </summary>
    static int _LevelLimitMask = 0;

    public static ulong HistoryCoinCost
    {
        get
        {
            return _HistoryCoinCost;
        }
        set
        {
            // Listeners hear only real changes; Coin and HistoryCoinCost both report
            // AttributeType.Coin because TotalCoin depends on both.
            if (_HistoryCoinCost != value)
            {
                _HistoryCoinCost = value;
                NotifyAttributeChange(AttributeType.Coin);
            }
        }
    }

    public static ulong Coin
    {
        get
        {
            return _Coin;
        }
        set
        {
            if (_Coin != value)
            {
                _Coin = value;
                NotifyAttributeChange(AttributeType.Coin);
            }
        }
    }

    /// <summary>
    /// Example: counts[0] 20 plus building 1 open with counts[1] 10 gives 30, halved by integer
    /// division to 15 when GameUI.HighFrame is off.
    /// </summary>
    public static int MaxVisual
    {
        get
        {
			
			int v = instance.counts[0];
            
            for (int i = 1; i <= 10; ++i )
            {
                if (!Factory.levels.ContainsKey(i)) continue;
                if( Factory.levels[i].amount > 0 ) {
					v += instance.counts[i];
				}
            }
						if(!GameUI.HighFrame)
							v /= 2;
			return v;
		}
    }

	public static int achieveCount = 0;
	public static Dictionary<int, int> achievement = new Dictionary<int, int>();
    /// <summary>
    /// Sum of building speeds 1 to 10, plus the flat bonus, times the achievement factor and
    /// mountain boost. Reading it can also fire one-time popups.
    /// </summary>
    public static double CurrSpeed
    {
        get
        {
            double speed = 0;
            for (int i = 1; i <= 10; ++i )
            {
                if (!Factory.levels.ContainsKey(i)) continue;
                speed += Factory.levels[i].Speed;
            }

            // One-time unlock, checked against the summed building speeds before any bonus: it
            // grants 50000 to HistoryCount, and setting Mountain.isOpen keeps it from running
            // twice.
            if (speed > 300 && !Mountain.isOpen)
            {
                NewBie.step = NewBieStep.CLICK_MOUNTAIN;
                NewBie.Redraw();
                HistoryCount += 50000;
                MessageBox.Show(string.Empty, string.Empty,TxtReader.LocalString("factory_open_movemoutain"), string.Empty, null);
                Mountain.isOpen = true;
            }
			
            // One-time guide message once the base speed passes 10 while ShareCount is 0; OverTen
            // is saved, so it stays shown only once across sessions.
            if (speed > 10 && ShareCount == 0 && !OverTen)
            {
                MessageBox.Show(string.Empty, string.Empty, CSVLoad.instance.guide[9]["guide_desc"], string.Empty, null);
                NewBie.step = NewBieStep.CLICK_STORE3;
                NewBie.Redraw();
				OverTen = true;
            }
			
            // Bonuses apply in order, add then scale then multiply: base 100, baijiSpeedAdd 20,
            // chengjiuSpeedAdd 0.1 and speedUpCount 2 give 120 × 1.1 × 2 = 264.
            if( baijiSpeedAdd != 0 ) { speed += baijiSpeedAdd; }
			if(chengjiuSpeedAdd >= 0f){
				speed *= 1+chengjiuSpeedAdd;
			}
			if(MountainCtr.speedUpCount > 0)
				speed *= MountainCtr.speedUpCount;

            return speed;
        }
    }

	public static Dictionary<int, Level> levels = new Dictionary<int, Level>();
	public static Dictionary<int, Item> items = new Dictionary<int, Item>();
	public static Dictionary<int, MountainInfo> mountains = new Dictionary<int, MountainInfo>();
	public static Dictionary<int, MountainSkillInfo> mountSkills = new Dictionary<int, MountainSkillInfo>();
	public static Dictionary<int, SkillItem> skillitems = new Dictionary<int, SkillItem>();
	public static long baijiSpeedAdd = 0;
	public static float chengjiuSpeedAdd = 0;
	public static bool OverTen = false;
	public static Dictionary<int, int> levelAdds = new Dictionary<int, int>();

    /// <summary>
    /// Owned 全局点击 items do not stack; the largest globalAdd wins, and the value never drops below
    /// 1.
    /// </summary>
    public static double GlobalAdd
    {
        get
        {
            double add = 1;
            foreach (Item item in Factory.items.Values)
            {
                if (item.type != Item.TYPE.全局点击 || item.count == 0) continue;
                if (add < item.globalAdd) add = item.globalAdd;
            }
            return add;
        }
    }

    /// <summary>
    /// Same rule as GlobalAdd, using each item's click value, with a floor of 1.
    /// </summary>
    public static long ManualSpeed
    {
        get
        {
            long speed = 1;
            foreach (Item item in Factory.items.Values)
            {
                if (item.type != Item.TYPE.全局点击 || item.count == 0) continue;
                if (speed < item.click) speed = (long)item.click;
            }
            return speed;
        }
    }

	/// <summary>
	/// For each level 1 to 10, keeps the largest add among owned 增加部分产量 items of that level, or 1
	/// if there are none; Start calls it once.
	/// </summary>
	public static void InitLevelAdd()
	{
		for(int i = 1; i <= 10; i++ ) {
			levelAdds[i] = 1;
			foreach( Item item in Factory.items.Values )	{
				if( item.type != Item.TYPE.增加部分产量 || item.count <= 0 ) continue;
				if( item.level != i ) continue;
				if( item.add > levelAdds[i] ) {
					levelAdds[i] = item.add;
				}
			}
		}
	}

	/// <summary>
	/// Rate in effect since time; Awake and Start set both from CurrSpeed and Time.time.
	/// </summary>
	public static double PreSpeed = -1;

	public static float time = 0;

	public static event OnAttributeChange attributeChangeListener;
	public static event OnAchievementReach achievementListener;
	
	public static void NotifyAttributeChange( AttributeType type )
	{
		if( attributeChangeListener != null ) {
			attributeChangeListener(type);
		}
	}

    /// <summary>
    /// Each code can be redeemed once: a PlayerPrefs int stored under the code itself marks it
    /// used, and a success adds num coins and saves everything.
    /// </summary>
    public static bool ActivateAddCoin(string code, int num)
    {
        if (PlayerPrefs.GetInt(code, 0) != 0) return false;
        PlayerPrefs.SetInt(code, 1);
        Coin += (ulong)num;
        Save();
        return true;
    }

    /// <summary>
    /// Levels up to 4 are never limited, levels 5 to 8 depend on bit 0, and higher levels depend on
    /// bit 1.
    /// </summary>
    public static bool IsLevelLimit(int level)
    {
        if( level <= 4 ) return false;
        if( level <= 8 ) return IsLimit(0);
        return IsLimit(1);
    }

    public static bool IsLimit(int idx)
    {
        return ((_LevelLimitMask >> idx) & 1) == 0;
    }

    public static void ActivityLimit(int idx)
    {
        // idx & 0x1F keeps the shift between 0 and 31, so idx 33 sets bit 1.
        _LevelLimitMask |= (1 << (idx & 0x1F));
    }

    /// <summary>
    /// Writes each entry as a JSON object member keyed by the id as a string;
    /// ParseJsonToAchievement reads the keys back with int.Parse.
    /// </summary>
    public static string ParseAchievementToJosn()
    {
        JsonData d = new JsonData();
        d.SetJsonType(JsonType.Object);
        System.Collections.IDictionary idic = d;
        foreach ( int key in achievement.Keys )
        {
            JsonData data = new JsonData(achievement[key]);
            idic.Add(key.ToString(), data);
        }
        return d.ToJson();
    }

    public static void ParseJsonToAchievement(string json)
    {
        achievement.Clear();
        JsonReader reader = new JsonReader(json);
        JsonData d = JsonMapper.ToObject(reader);
        System.Collections.IDictionary idic = d;
        foreach (string key in idic.Keys)
        {
            achievement.Add(int.Parse(key), int.Parse(idic[key].ToString()));
        }
    }

	/// <summary>
	/// An absent id reports -1, the same as a stored negative status.
	/// </summary>
	public static int GetAchievementStatus( int idx )
	{
		if(achievement.ContainsKey(idx)){
			return achievement[idx];
		}
		return -1;
    }

	/// <summary>
	/// Counts entries with a positive status and also stores the count in achieveCount.
	/// </summary>
	public static int GetAchievementBounsCount()
	{
		achieveCount = 0;
		foreach(int key in achievement.Keys){
			if(achievement[key] > 0)
				achieveCount++;
		}

		return achieveCount;
	}

    public delegate void OnAchievementReach(AchievementInfo ach);

    /// <summary>
    /// True when no item of that level has count 0, which includes a level that has no items at
    /// all.
    /// </summary>
    public static bool IsLevelItemAllExist(int level)
    {
		foreach( Item item in Factory.items.Values ) {
			if( item.level == level && item.count == 0 ) return false;
		}
		return true;
	}

    /// <summary>
    /// Each reached achievement notifies achievementListener only on a change: a new id is stored
    /// as 1, a negative status is turned into 1, and a status of 0 or more is left alone.
    /// </summary>
    public static void CheckAchievement()
    {
        if (Achievement.allAch == null) return;
        foreach (var list in Achievement.allAch.Values)
        {
            foreach (AchievementInfo info in list)
            {
                bool isReach = false;
                switch (info.type)
                {
                    case AchievementType.Product:
					// Production goals are judged only without a mountain speed-up, since
					// speedUpCount multiplies CurrSpeed.
					if(MountainCtr.speedUpCount <= 0)
                        isReach = CurrSpeed >= info.value;
                        break;
                    case AchievementType.Son:
                        isReach = HistoryCount >= info.value;
                        break;
                    case AchievementType.HitCount:
                        isReach = Stat.clickTimes >= info.value;
                        break;
                    case AchievementType.Building:
                        isReach = IsOpen((int)info.value);  //建筑开通
                        break;
                    case AchievementType.Item:
                        isReach = IsLevelItemAllExist((int)info.value);
                        break;
                    case AchievementType.Kill:
                        isReach = Stat.GetFuckCount() >= info.value; //驱赶次数
                        break;
                    case AchievementType.MoveMoutain:
                        isReach = mountains[(int)info.value].passed;
                        break;
					case AchievementType.OneFinger:
					isReach = MountainCtr.achivementclickTimes >= info.value;
					break;
					case AchievementType.Lucky:
					isReach = MountainCtr.achivementbaojiTimes >= info.value;
					break;
					case AchievementType.SpeedSKing:
					isReach = GameUI.instance.clickHouseTimes >= info.value;
                        break;
					case AchievementType.Excavate:
					isReach = mountSkills[1001].level >= info.value;
					break;
					case AchievementType.Friend:
					isReach = ShareCount >= info.value;
					break;
                }

                if (isReach)
                {
                    if (!achievement.ContainsKey(info.id))
                    {
                        achievement.Add(info.id, 1);
                        if (achievementListener != null) achievementListener(info);
                    }
                    else
                    {
                        if (achievement[info.id] < 0)
                        {
                            achievement[info.id] = 1;
                            if (achievementListener != null) achievementListener(info);
						}
                    }  
                }
            }
        }
    }

    public static ulong Total
    {
        get
        {
            // Unsigned sum: manual 100 + history 1000 + 10 s at rate 5 (50), minus cost 200 and
            // eaten 30, gives 920; the highest value seen is kept in Stat.maxPeople.
            ulong num = Factory.ManualCount + Factory.HistoryCount + (ulong)((Time.time - Factory.time) * Factory.PreSpeed) - Factory.HistoryCost - Factory.EatCost;
			if(Stat.maxPeople < (long)num)
				Stat.maxPeople = (long)num;

            // One-time guide once there are more than 5000 people and over 100 clicks; Over5000 is
            // saved.
            if (num > 5000 && Stat.clickTimes > 100 && !Over5000)
            {
                Over5000 = true;
                NewBie.step_notify = NewBieStep.CLICK_STORE4;
                MessageBox.Show(string.Empty, string.Empty, CSVLoad.instance.guide[8]["guide_desc"], string.Empty, null);
                NewBie.Redraw();
            }

            // Every read re-checks all achievements, so callers that read Total often, such as
            // AutoDelete every half second, run these checks just as often.
            CheckAchievement();

            return num;
        }
    }
	
	public static bool Over5000 = false;

    public static ulong TotalCoin
    {
        get
        {
            return Factory.Coin - Factory.HistoryCoinCost;
        }
    }

	/// <summary>
	/// Call after anything that changes CurrSpeed: output at the old rate is credited up to now,
	/// then the interval restarts at the new rate; rate 2 for 30 s credits 60.
	/// </summary>
	public static void UpdateSpeed() {
		if( CurrSpeed == PreSpeed ) return;
		HistoryCount += (ulong)((Time.time - time) * PreSpeed);
		time = Time.time;
		PreSpeed = CurrSpeed;
	}

    public delegate void OnAttributeChange(AttributeType attr);

	public static bool IsOpen( int level ) {
		return GetLevelAmount( level ) > 0;
	}

    /// <summary>
    /// Indexes levels directly, so the key must be present; TotalOpen asks for every level from 1
    /// to 10.
    /// </summary>
    public static long GetLevelAmount(int level)
    {
        return levels[level].amount;
    }


    public static long IsBuyItem(int idx)
    {
        return items.ContainsKey(idx) ? items[idx].count : 0;
    }

	/// <summary>
	/// Number of buildings 1 to 10 with an amount above 0; Eater uses it to cap its type.
	/// </summary>
	public static int TotalOpen {
		get{
			int open = 0;
			for( int i = 1; i <= 10; i++ ) {
				if( IsOpen(i) ) {
					open ++;
				}
			}
			return open;
		}
	}

	// Use this for initialization
	void Awake () {
		// Restore runs before the first speed snapshot so CurrSpeed sees the saved state; Start
		// snapshots again after InitLevelAdd.
		instance = this;
        Restore();
		PreSpeed = CurrSpeed;
		time = Time.time;

		
	}

	void Start()
	{
		InitLevelAdd();
		PreSpeed = CurrSpeed;
		time = Time.time;
		StartCoroutine(Product());
		StartCoroutine(AutoDelete());
		// IsFirstRun is 1 only when no save has yet written is_first_run, so the gift message
		// appears on a first run.
		if (IsFirstRun == 1) StartCoroutine(ShowFirstGift());
	}

    public static void Save()
    {
        // Folding the current interval into HistoryCount first makes the saved count include
        // output since the last speed change.
        HistoryCount += (ulong)((Time.time - time) * PreSpeed);
        time = Time.time;
        PreSpeed = CurrSpeed;

        PlayerPrefs.SetString("is_first_run", "0");
        PlayerPrefs.SetString("manual_count", ManualCount.ToString());
        PlayerPrefs.SetString("history_cost", HistoryCost.ToString());
        PlayerPrefs.SetString("eat_cost", EatCost.ToString());
        PlayerPrefs.SetString("history_count", HistoryCount.ToString());
        PlayerPrefs.SetString("history_coin_cost", HistoryCoinCost.ToString());

        PlayerPrefs.SetString("coin", Coin.ToString());
        PlayerPrefs.SetString("level_limit", _LevelLimitMask.ToString());
        PlayerPrefs.SetString("share_count", ShareCount.ToString());

        PlayerPrefs.SetString("achievement", ParseAchievementToJosn());
		PlayerPrefs.SetInt ("lastbutton", MountainCtr.lastButton);
		PlayerPrefs.SetFloat ("achieveAddAtk",MountainCtr.achivementAddAtk);
		PlayerPrefs.SetFloat ("achivementAddBaoji",MountainCtr.achivementAddBaoji);
		PlayerPrefs.SetInt ("achivementclickTimes",MountainCtr.achivementclickTimes);
		PlayerPrefs.SetInt ("achivementbaojiTimes",MountainCtr.achivementbaojiTimes);
		PlayerPrefs.SetFloat ("achivementCost",MountainCtr.achivementCost);
		PlayerPrefs.SetFloat ("mountainBaoji",MountainCtr.baoji);
		PlayerPrefs.SetInt ("Moutain_opened",Mountain.isOpen?1:0);
		PlayerPrefs.SetString ("baijiSpeedAdd",baijiSpeedAdd.ToString());
		
		//出粪速度固定在10/s以上时，首次进入的提示
		//如果下面为false的话，则进入游戏时提醒一次
		PlayerPrefs.SetFloat ("chengjiuSpeedAdd",chengjiuSpeedAdd);
		PlayerPrefs.SetInt ("CurrentSpeedOverTen",OverTen?1:0);
		PlayerPrefs.SetInt("SonOver5000",Over5000 ? 1 : 0);

		// Each building, item, skill, mountain and mountain skill saves its own data;
		// PlayerPrefs.Save then writes everything out.
		foreach( Level level in Factory.levels.Values ) {
			level.Save();
		}
		
		
		foreach(Item item in Factory.items.Values) {
			item.Save();
		}
		
		foreach( SkillItem skill in Factory.skillitems.Values ) {
			skill.Save();
		}
		
		foreach( MountainInfo minfo in Factory.mountains.Values ){
			minfo.Save();
		}
		
		foreach( MountainSkillInfo  msinfo in Factory.mountSkills.Values ){
			msinfo.Save();
		}
		
		
		PlayerPrefs.Save();
	}
    /// <summary>
    /// Counters are stored as strings because PlayerPrefs holds only int, float and string, and
    /// 64-bit values do not fit an int; loading Coin and HistoryCoinCost also fires attribute
    /// notifications.
    /// </summary>
    public static void Restore()
    {
        IsFirstRun = System.Convert.ToInt32(PlayerPrefs.GetString("is_first_run", "1"));
        ManualCount = System.Convert.ToUInt64(PlayerPrefs.GetString("manual_count", "0"));
        HistoryCost = System.Convert.ToUInt64(PlayerPrefs.GetString("history_cost", "0"));
        EatCost = System.Convert.ToUInt64(PlayerPrefs.GetString("eat_cost", "0"));
        HistoryCount = System.Convert.ToUInt64(PlayerPrefs.GetString("history_count", "0"));
        HistoryCoinCost = System.Convert.ToUInt64(PlayerPrefs.GetString("history_coin_cost", "0"));

        Coin = System.Convert.ToUInt64(PlayerPrefs.GetString("coin", "0"));
        _LevelLimitMask = System.Convert.ToInt32(PlayerPrefs.GetString("level_limit", "0"));

        ShareCount = System.Convert.ToUInt32(PlayerPrefs.GetString("share_count", "0"));

        ParseJsonToAchievement(PlayerPrefs.GetString("achievement", "{}"));

        // Runs after the saved achievements are loaded, so entries already recorded do not notify
        // again.
        CheckAchievement();
		Mountain.isOpen = PlayerPrefs.GetInt ("Moutain_opened",0) == 0?false:true;
		MountainCtr.lastButton = PlayerPrefs.GetInt ("lastbutton", 0);
		MountainCtr.achivementAddAtk = PlayerPrefs.GetFloat ("achieveAddAtk",0f);
		MountainCtr.achivementAddBaoji = PlayerPrefs.GetFloat ("achivementAddBaoji",0f);
		MountainCtr.achivementclickTimes = PlayerPrefs.GetInt ("achivementclickTimes", 0);
		MountainCtr.achivementbaojiTimes = PlayerPrefs.GetInt ("achivementbaojiTimes", 0);
		MountainCtr.achivementCost = PlayerPrefs.GetFloat ("achivementCost", 0);
		MountainCtr.baoji = PlayerPrefs.GetFloat ("mountainBaoji",0.05f);
		baijiSpeedAdd = Int64.Parse (PlayerPrefs.GetString ("baijiSpeedAdd","0"));
		chengjiuSpeedAdd = PlayerPrefs.GetFloat ("chengjiuSpeedAdd",0f);
		OverTen = PlayerPrefs.GetInt ("CurrentSpeedOverTen",0) == 0 ? false : true;
		Over5000 = PlayerPrefs.GetInt ("SonOver5000", 0) == 0 ? false : true;
	}

	private IEnumerator ShowFirstGift()
    {
        yield return new WaitForSeconds(2);
        MessageBox.Show(String.Empty, String.Empty, string.Format("{0}",TxtReader.LocalString("factory_ShowFirstGift")), String.Empty, TxtReader.LocalString("factory_ShowFirstGift2"));
    }
	

	/// <summary>
	/// Spawns one visible person per production tick, waiting a frame while speed is 0 or the game
	/// UI is inactive.
	/// </summary>
	IEnumerator Product()
	{
		while(true) {
			if( CurrSpeed == 0 || !game.gameObject.activeInHierarchy) {
				yield return null;
				continue;
			}
			// Interval is 1/CurrSpeed with a floor of 0.2 s, or 0.8 s on low frame rate: speed 2
			// gives 0.5 s, speed 10 gives 0.2 s, and speed 2 on low frame gives 0.8 s.
			float t = (float)(1 / CurrSpeed);
			if( t < 0.2f ) t = 0.2f;
			if(FrameControl.IsLow && t < 0.8f)
				t = 0.8f;
			yield return new WaitForSeconds(t);
			game.New(false);
		}
	}

	IEnumerator AutoDelete()
	{
		while(true) {
			yield return new WaitForSeconds(0.5f);

			// Every half second the pool is trimmed to the smaller of MaxVisual and Total; pool
			// 50, MaxVisual 30 and Total 1000 deletes 20.
			if( PersonPool.Count > (int)Mathf.Min(MaxVisual, Total) ) {
				int num = PersonPool.Count - (int)Mathf.Min(MaxVisual, Total);
				while( num > 0 ) {
					GameUI.instance.Delete();
					num --;
				}
			}
		}
	}
}
