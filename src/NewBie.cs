/*
 * Shows tutorial arrows. A static step and a separate notify step are each written to PlayerPrefs
 * on every set, and each set calls Redraw, which activates only the arrows that match the current
 * values. Arrows held on the component are reached through the static instance set in Awake.
 * Static arrow fields may be unset, so Redraw checks them for null. Awake loads the notify step
 * first, so the Redraw triggered by assigning step already sees it.
 */
using UnityEngine;

public class NewBie : MonoBehaviour {

	private static NewBieStep _step;

	public GameObject arraw0;

	public GameObject arraw2;

	public GameObject arraw3;

	public static GameObject arraw1;

	public static GameObject arraw4;

	public static GameObject arraw5;

	private static NewBie instance;

	public static GameObject arrawCell;

	public GameObject arraw2_label;

	public GameObject arrawM;
	public GameObject arrawMB;
	public static GameObject arrawSkill;
	public static GameObject arrawSkillU;
	public UIScrollView scroll;

	public static GameObject arrawHouse;
	
	private static NewBieStep _step_notify = NewBieStep.END;

	public static NewBieStep step {
				get {
						return _step;
				}
				// Setting requires instance to be assigned, because Redraw dereferences it
				// unguarded.
				set{
						_step = value;
						PlayerPrefs.SetInt ("newbie", (int)step);
						PlayerPrefs.Save ();
						Redraw ();

			}
	}

	/// <summary>
	/// A second, separate step used for notify arrows; Awake loads it back from PlayerPrefs.
	/// </summary>
	public static NewBieStep step_notify {
		get {
			return _step_notify;
		}
		set{
			_step_notify = value;
			PlayerPrefs.SetInt ("newbie_notify", (int)step_notify);
			PlayerPrefs.Save ();
			
			Redraw ();
			
		}
	}

	void Awake () {
		instance = this;
		// Written straight into the field, not through the setter, so it neither rewrites
		// PlayerPrefs nor redraws before step is loaded.
		_step_notify = (NewBieStep)PlayerPrefs.GetInt ("newbie_notify", (int)NewBieStep.END);

		// Going through the setter writes the value back and redraws with both steps loaded. A
		// missing key gives step 0.
		step = (NewBieStep)PlayerPrefs.GetInt ("newbie", 0);
	}
	
	// Use this for initialization
	void Start () {

		Redraw ();
	}
	
	public static void Redraw () {                     //进行新手引导
			instance.arraw0.SetActive (step == NewBieStep.CLICK_HOUSE);

		// The guide text lookup is wrapped, so a missing CSV row or Label child only logs the
		// message and the other arrows still update.
		try{

				if(NewBie.step == NewBieStep.CLICK_HOUSE && CSVLoad.instance != null){

					instance.arraw0.transform.Find("Label").GetComponent<UILabel>().text = CSVLoad.instance.guide[1]["guide_desc"];

				}

		}catch(System.Exception e){

			Debug.Log(e.Message);

		}
		
		if (arraw1 != null) {
			arraw1.SetActive (step == NewBieStep.CLICK_ADD);     //当为该状态时，箭头则进行显示和移动，当处于该状态的时候，箭头理解该状态单位的
			
		}
		
		if (arraw5 != null) {
			arraw5.SetActive (step == NewBieStep.CLICK_ADD2);
		}

		// This arrow also depends on Operate.State, so a change of state alone does not update it
		// until Redraw runs again.
		instance.arraw2.SetActive (step == NewBieStep.CLICK_FUCK && Operate.State == Operate.STATE.游戏);

		instance.arraw2_label.SetActive (instance.arraw2.activeInHierarchy);

		// The store arrow mixes both values: CLICK_STORE1 and CLICK_STORE4 come from step_notify,
		// and the rest from step.
		instance.arraw3.SetActive(step == NewBieStep.CLICK_STORE ||
                          step_notify == NewBieStep.CLICK_STORE1 ||
		                  step == NewBieStep.CLICK_STORE2 ||
		                  step == NewBieStep.CLICK_STORE3 ||
		                  step_notify == NewBieStep.CLICK_STORE4);
								
		instance.arrawM.SetActive (step == NewBieStep.CLICK_MOUNTAIN);  //指引到第一个关卡
		
		instance.arrawMB.SetActive(step == NewBieStep.CLICK_ATTMOUNTAIN);
		
		
		if (arraw4 != null) {

				arraw4.SetActive (step == NewBieStep.CLICK_ITEM);  //人物、宠物界面的切换的手

				if(arraw4.activeInHierarchy){

					// When the item arrow is showing, the scroll view springs to (0,50,0) at
					// strength 5.
					SpringPanel.Begin(instance.scroll.gameObject,new Vector3(0,50,0),5);

				}

	}

			
				if (arrawCell != null) {
					// The cell and house arrows follow step_notify; the skill arrows follow step.
					arrawCell.SetActive (step_notify == NewBieStep.CLICK_CELL);

		}

			if(arrawSkill != null){
				
				arrawSkill.SetActive(step == NewBieStep.CLICK_SKILL);             //关卡界面的箭头引导，开启技能
			}
			
			if(arrawSkillU != null){
				arrawSkillU.SetActive(step == NewBieStep.CLICK_USESKILL);		//使用技能
			}

			if (arrawHouse != null) {
				arrawHouse.SetActive (step_notify == NewBieStep.CLICK_ITEM2);    //当装备宠物的时候进行第二次指引到商店进行指引
			}
	
	}
}
