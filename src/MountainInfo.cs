/*
 * Holds one stage's progress and saves it to PlayerPrefs under keys that begin with "mountain_"
 * and its level. Longs and ints are stored as strings, and bools as 0 or 1. GetPre and GetNext
 * search the static Factory.mountains table for the nearest registered stage below or above this
 * level.
 */
using UnityEngine;

public class MountainInfo : MonoBehaviour {

	public int level;//关卡级别
	public string name;//关卡名称
	public string show;//关卡描述
	public float maxHP;//最大血量

	public bool passed{get;set;}

	public long currAttackHP{get;set;}//目前破除的血量

	public long currHP{get;set;}				//已经挖掘

	public long currCost{get;set;}

	public int timeCost{get;set;}				//最佳耗时 单位为秒

	public bool isNew{get;set;}

	public bool isGetReward{get;set;}
	
	public void  Save(){
		string key = "mountain_" + level;
		PlayerPrefs.SetInt(key + "_passed",passed?1:0);

		PlayerPrefs.SetString(key + "_curr_att_hp",currAttackHP.ToString ());

		PlayerPrefs.SetString(key + "_curr_cost",currCost.ToString());

		PlayerPrefs.SetString(key + "_best_cost",timeCost.ToString());


		// isNew is stored inverted (0 means new), and Restore reads it the same way, so a stage
		// with no saved key restores as new.
		PlayerPrefs.SetInt(key + "_mountainIsNew",isNew?0:1);

		PlayerPrefs.SetInt(key + "_mountainIsGetReward",isGetReward?1:0);
	}

	public void  Restore(){
		
		string key = "mountain_" + level;
		
		passed = PlayerPrefs.GetInt(key + "_passed",0) == 0?false:true;
		
		currAttackHP = long.Parse( PlayerPrefs.GetString(key +"_curr_att_hp","0"));
		
		
		currCost =long.Parse( PlayerPrefs.GetString(key +"_curr_cost","0"));
		
		// With no saved best time, timeCost restores as -1, while the other counters start at 0.
		timeCost = int.Parse(PlayerPrefs.GetString(key + "_best_cost","-1"));

		isNew = PlayerPrefs.GetInt(key + "_mountainIsNew",0) == 1?false:true;

		isGetReward = PlayerPrefs.GetInt(key + "_mountainIsGetReward",0) == 0?false:true;

	}

	public MountainInfo GetPre(){
		for(int i = level - 1 ; i >= 0 ; i --){
			if(Factory.mountains.ContainsKey(i))
				return Factory.mountains[i];
		}
		
		return null;
	}

	public MountainInfo GetNext(){
		
		
		
		// The search stops at level 50, so a stage registered at 51 or above is never returned.
		for(int i = level + 1 ; i < 51 ; i ++){
			if(Factory.mountains.ContainsKey(i))
				return Factory.mountains[i];
		}
		
		return null;
	}
}
