using UnityEngine;

public class MountainSkillInfo : MonoBehaviour {
	
	public string skillName;        //技能名称
	public float baseManCost;          //技能消费金币
	public int index;                //技能编号
	public int maxLevel;            //技能最大等级
	public int costCondition;            //消费条件等级
	public SKILL_TYPE skillType;
	                                
	/// <summary>
	/// Gets the coin cost.
	/// </summary>
	/// <value>The coin cost.</value>
	public int coinCost {
		// Price of the next upgrade, i.e. the cost to go from level to level + 1.
		get{
			return GetCoinCost(level + 1);
		}
	}
	/// <summary>
	/// Gets or sets the level.
	/// </summary>
	/// <value>The level.</value>
	public int level {get;set;}
	/// <summary>
	/// Gets the time cost.
	/// </summary>
	/// <value>The time cost.</value>
	public float timeCost { get{ return GetTimeCost(skillType);}}                  //技能技能时长
	
	/// <summary>
	/// Gets the man cost.
	/// </summary>
	/// <value>The man cost.</value>
	public float manCost { get { return GetManCost(level);}}

	
	/// <summary>
	/// Gets the skill value.
	/// </summary>
	/// <value>The skill value.</value>
	public float skillValue {get{return GetSkillValue(level);}}
	
	
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="MountainSkillInfo"/> is it open.
	/// </summary>
	/// <value><c>true</c> if it open; otherwise, <c>false</c>.</value>
	public bool isOpen{get;set;}
	
	/// <summary>
	/// Gets the skill duration.
	/// </summary>
	/// <value>The duration.</value>
	public float duration { get { return 30;}}

	void Start(){

	}
	
	public CostType type {
		get{
			// Upgrades to a level below costCondition are paid with experience, from costCondition
			// on with coins.
			return level + 1 >= costCondition?CostType.金币:CostType.可用经验;
		}
	}
	
	
	
	public float currTimeCost {get;set;}
	
	public System.DateTime dateTimeCost{get;set;}
	
	public bool onCost{get;set;}

	public bool onUse{get;set;}

	public bool onDouble{get;set;}
	
	/// <summary>
	/// Restore runs before registration, so the skill is already loaded when it enters
	/// Factory.mountSkills; a duplicate index is logged and the later object is left out.
	/// </summary>
	void Awake () {
		Restore();
		if(Factory.mountSkills.ContainsKey(index)){
			Debug.LogError(string.Format("{0}和{1}的index重复了",name,Factory.mountSkills[index].name));
		}else{
			Factory.mountSkills.Add(index,this);
		}
	}
	
	void  Update (){
	}
	 public void  Save(){
		string key = "mSkill_" + index;
		
		PlayerPrefs.SetString(key + "_level",level.ToString());
		
		PlayerPrefs.SetInt(key + "_opened",isOpen == true?1:0);
		
		PlayerPrefs.SetInt(key + "_onCosted",onCost == true?1:0);
		
		// Stored with the default culture format and parsed back the same way in Restore.
		PlayerPrefs.SetString(key + "_dateTimeCosted",dateTimeCost.ToString());
		
	}
	 public void  Restore(){
		string key = "mSkill_" + index;
		
		level = int.Parse(PlayerPrefs.GetString(key + "_level","0"));
		
		isOpen = PlayerPrefs.GetInt(key + "_opened",0)== 0?false:true;
		
		onCost = PlayerPrefs.GetInt(key + "_onCosted",0) == 0?false:true;
		
		// With no saved value the cooldown end defaults to now, meaning no remaining cooldown.
		dateTimeCost = System.DateTime.Parse(PlayerPrefs.GetString(key + "_dateTimeCosted",System.DateTime.Now.ToString()));
		
	}
	/// <summary>
	/// Levels 0 and 1 of the first two types use fixed prices; from level 2 it is baseManCost times
	/// 10^level, e.g. base 2 at level 3 gives 2000.
	/// </summary>
	private float GetManCost(int level ){
		switch(skillType){
		case SKILL_TYPE.神之左手:
			if(level == 0) return 10000;
			if(level == 1) return 500000;
			return baseManCost * Mathf.Pow( 10 ,level );
		case SKILL_TYPE.挖掘精修:
			if(level == 0) return 100000;
			if(level == 1) return 1000000;
			return baseManCost * Mathf.Pow( 10 ,level );
		case SKILL_TYPE.金伙金伙:
			return  baseManCost * Mathf.Pow( 10 ,level );
		case SKILL_TYPE.绝对零度:
			return  baseManCost * Mathf.Pow( 5,level - 1f );
		case SKILL_TYPE.幸运之吻:
			return  baseManCost * Mathf.Pow( 4,level );
		case SKILL_TYPE.智商压制:
			return  baseManCost * Mathf.Pow( 4,level - 1f );
		default:
			return baseManCost;
		}
	}
	/// <summary>
	/// Called with the target level; the level equal to costCondition has a fixed first coin price,
	/// later ones grow linearly, e.g. 挖掘精修 at level 5 costs 100*(5-2)=300.
	/// </summary>
	private int GetCoinCost(int level){
		switch(skillType){
		case SKILL_TYPE.神之左手:
		case SKILL_TYPE.金伙金伙:
			
			if(level == costCondition) return 200;

			return 100*(level - 3);
		case SKILL_TYPE.挖掘精修:
			
			if(level == costCondition) return 300;
			
			return 100*(level - 2);
		case SKILL_TYPE.幸运之吻:
			
			if(level == costCondition) return 50;
			
			return 50 * (level - 4);
		case SKILL_TYPE.智商压制:
			
			if(level == costCondition) return 300;
			
			return 100 * (level - 1);
			
		case SKILL_TYPE.绝对零度:
			
			if(level == costCondition) return 400;
			
			return level * 100;
			
		default :
			return 100;
		}
	}
	/// <summary>
	/// For 智商压制 and 绝对零度 the cooldown minutes shrink with level, e.g. level 4 gives (11-4)*60 =
	/// 420.
	/// </summary>
	private float GetTimeCost(SKILL_TYPE type){
		
		switch(type){
		case SKILL_TYPE.神之左手:
		case SKILL_TYPE.挖掘精修:return 10;
		case SKILL_TYPE.幸运之吻:return 30;
		case SKILL_TYPE.金伙金伙:return 60;
		case SKILL_TYPE.智商压制:
		case SKILL_TYPE.绝对零度:return (11 - level ) * 60f;
		default :
			return 1;
		}
	}
	
	
	/// <summary>
	/// Level 0 always yields 0; for 幸运之吻 the formula changes above level 10, e.g. level 12 gives
	/// 0.6 while level 10 gives 0.5.
	/// </summary>
	public float GetSkillValue(int level){
		
		if(level == 0) return 0;
		
		switch(skillType){
		case SKILL_TYPE.神之左手:
			return 4 + 3*(level -1);
		case SKILL_TYPE.挖掘精修:
			return level ;
		case SKILL_TYPE.幸运之吻:
			if(level > 10){
				return (level - 10 )* 0.3f;
			}
				return 0.05f*level;
		case SKILL_TYPE.金伙金伙:
			
			return level * 1.5f;
		case SKILL_TYPE.智商压制:
		case SKILL_TYPE.绝对零度:
			return 11 - level;
			
		default :
			return 0;
		}
		
	}
}
