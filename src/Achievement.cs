/*
 * Builds a static lookup of achievements grouped by type. It fills that lookup once from the
 * AchievementInfo components on this object, taking text from the rows of
 * CSVLoad.instance.achivement. It also exposes the shared row prefab. Awake stores the instance
 * and subscribes to Factory.achievementListener, and Start runs InitAch, so allAch stays null
 * until the first Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 成就管理器，负责游戏中成就的相关支持
/// </summary>
public class Achievement : MonoBehaviour
{
	/// <summary>
	/// Filled only while null, so later instances reuse the lists built by the first one.
	/// </summary>
	public static Dictionary<AchievementType, List<AchievementInfo>> allAch;
	static Achievement instance;
	public GameObject achievementCtr;

	// Use this for initialization
	void Awake()
	{
		instance = this;
		Factory.achievementListener += OnAchievementReach;
	}

	void OnDestroy()
	{
		Factory.achievementListener -= OnAchievementReach;
	}

	void Start()
	{
		InitAch();
	}

	// Update is called once per frame
	void Update()
	{
	}
	void InitAch()
	{
		if(allAch == null)
		{
			allAch = new Dictionary<AchievementType, List<AchievementInfo>>();
			AchievementInfo[] all = gameObject.GetComponents<AchievementInfo>();
			foreach (AchievementInfo v in all)
			{
				foreach(Dictionary<string,string> dic in CSVLoad.instance.achivement)
				{		
					foreach(string str in dic.Keys)
					{
						// A row matches when its "id" column, parsed as int, equals the
						// component's id; that row supplies name, desc and share_desc.
						if(str.Equals("id") && v.id == Convert.ToInt32(dic[str]))
						{
							v.name = dic["name"];
							v.desc = dic["desc"];
							v.shareDesc = dic["share_desc"];
						}
					}

				}

				if (!allAch.ContainsKey(v.type))
				{
					allAch.Add(v.type, new List<AchievementInfo>());
				}
				allAch[v.type].Add(v);
			}

			foreach (AchievementType type in allAch.Keys)
			{
				// Ascending by value: Math.Sign turns the double difference into -1, 0 or 1, e.g.
				// 20 against 100 gives -1.
				allAch[type].Sort((x, y) => Math.Sign(x.value - y.value));

				foreach(var ai in allAch[type])
				{
					Debug.Log(ai.id);
				}
			}
		}
	}

	void OnAchievementReach(AchievementInfo info)
	{
		Debug.Log(string.Format("achievement {0}(id:{1}) reach", info.name, info.id));
	}

	public static GameObject GetAchievementPrefab()
	{
		return instance.achievementCtr;
	}


}
