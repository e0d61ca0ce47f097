/*
 * Drives one skill button on the stage screen. Start looks up its MountainSkillInfo by skillIdx. A
 * click runs a chain of guards, then either starts the skill and a cooldown, or, while the
 * cooldown runs, offers a coin purchase that ends it. The cooldown is the number of seconds left
 * until info.dateTimeCost. Update recomputes it every frame, fills the mask sprite from it and
 * shows the remaining time. Skills below 1004 also run UseTime, a 30-second progress bar with an
 * animated fire sprite.
 */
using UnityEngine;
using System.Collections;

public class MoutainSkillCtr : MonoBehaviour {

	public int skillIdx;	//对应的编号
	
	public UISprite mask;
		
	public GameObject lockUI;
		
	public Button btn;
	
	public UILabel time;
	
	public UISprite desc;
	 public UISprite UsingS;
 	 public UISprite fire;
	
	private int level;

	private float lastCheckTime;
	
	System.TimeSpan temp;
	
	private MountainSkillInfo info;
	
	private int calculateTime =-1;
	
	/// <summary>
	/// calculateTime is in seconds while timeCost is multiplied by 60 here; -1 means no cooldown
	/// running, and so does 0 (Start reads 0 for an end time saved within the last second).
	/// </summary>
	public bool isCoolDown{
		get{
			return calculateTime > 0  && calculateTime < info.timeCost * 60;
		}
	}
	
	void Awake(){
		// Any guard that fails ignores the click silently.
		btn.eClick += (target)=>{
			              
			// Skill 1005 reacts only while the skill on MountainCtr.lastButton is cooling down.
			if(skillIdx == 1005 ){                           //神之右手
				if(! MountainCtr.instance.skill[MountainCtr.lastButton].GetComponent<MoutainSkillCtr>().isCoolDown )//判断挖掘精修
					return;
			}
			if (!Mountain.isOpen) return;

			// Above level 1, the nearest registered lower stage must already be passed.
			if (Mountain.instance.info.level > 1 && !Mountain.instance.info.GetPre().passed) return;   //当关卡等级大于1且关卡
			
			if (Mountain.instance.info.level == 1 && Factory.skillitems[1000].isNew) return;       //新手引导有关
		    #region
			if (!Factory.mountSkills[skillIdx].isOpen) return;                                    

			if (Mountain.instance.info.passed) return;
			
			if(Factory.skillitems[skillIdx].isNew) return;                                     

			if (Factory.mountSkills[skillIdx].level < 1) return;
			#endregion
			
			
			if(isCoolDown){
				
				// Skills 1004 and 1005 cannot be bought out of cooldown. For the others the price
				// is 600 coins below index 1002 and 1500 otherwise, which matches what onBuy
				// deducts.
				if(skillIdx == 1004 || skillIdx == 1005) return;
				
				string str = string.Format(TxtReader.LocalString("cool_down"), skillIdx < 1002?600:1500);
				
				BuyDialog.ShowCoin2(Factory.skillitems[skillIdx].spriteName,
				                    Factory.skillitems[skillIdx].itemName,
				                    skillIdx < 1002?600:1500,
				                    str,
				                    onBuy);
				
				return;
				
			}else{
				if(info.onUse) return;
				
				if(NewBie.step == NewBieStep.CLICK_USESKILL && info.index == 1000){
					NewBie.step = NewBieStep.END;
 					transform.Find("arraw").gameObject.SetActive(false);
				}
				
				if(skillIdx < 1004){
					StartCoroutine ("UseTime");
				}
				info.onUse = true;
				
				// The end time is timeCost whole minutes from now, since the cast drops any
				// fraction. For example, timeCost 10 gives a calculateTime of 599 or 600,
				// depending on how the seconds truncate.
				info.dateTimeCost = System.DateTime.Now.AddMinutes((int)info.timeCost);
				
				temp = info.dateTimeCost - System.DateTime.Now;
				
				// Days are left out of the sum, so only the part of a span under 24 hours is
				// counted; Update clears any span with Days above zero.
				calculateTime = temp.Seconds + temp.Minutes * 60 + temp.Hours * 3600;
				
				MountainCtr.instance.OnSkillUse(skillIdx - 1000);
				
				lastCheckTime = Time.time;
			}
		};
	}
	
	void Start(){
		if(!Factory.mountSkills.TryGetValue(skillIdx,out info)){
			Debug.Log("Not found moutainskill " + skillIdx);
		}
		
		// A saved end time in the past gives a negative count, so no cooldown shows. One still
		// ahead resumes after a restart. A missing save restores to now, which gives 0.
		temp = info.dateTimeCost - System.DateTime.Now;
		
		calculateTime = temp.Seconds + temp.Minutes * 60 + temp.Hours * 3600;
		
		desc.GetComponentInChildren<UILabel>().text = Factory.skillitems[skillIdx].desc;
		
		time.gameObject.SetActive (false);
			
		desc.gameObject.SetActive( false);
		
	}
	
	void OnDragOver(GameObject go){
		
		desc.gameObject.SetActive( true);
		
		desc.GetComponentInChildren<UILabel>().text = Factory.skillitems[skillIdx].currentdesc;
		
	}
	
	void OnDragOut(GameObject go){
		desc.gameObject.SetActive( false);
	}
	

	
	
	void  Update (){
		
		// Clears a span of a day or more, because the seconds sum ignores days.
		if(temp.Days > 0){
			ClearMask();
		}
		
		if(calculateTime > 0){

			time.gameObject.SetActive (true);

			temp = info.dateTimeCost - System.DateTime.Now;

			calculateTime = (temp.Seconds + temp.Minutes * 60 + temp.Hours * 3600 );
			
			// temp1 is the elapsed fraction of timeCost minutes. With timeCost 10 (600 s) and 150
			// s left, it is 0.75, so the mask fill becomes 0.25.
			float temp1 = (info.timeCost * 60 - calculateTime) / (info.timeCost * 60);
			
			// At zero or negative seconds left, the fraction reaches 1 or more and the countdown
			// is cleared.
			if(temp1 >= 1){
				time.gameObject.SetActive (false);
				mask.gameObject.SetActive (false);
				
				ClearMask();
			}else{
				mask.fillAmount = 1 - temp1;
			}
		}
		
		time.text = floatToTime(calculateTime);
		
		// This runs every frame after the countdown step, so the mask hides whenever calculateTime
		// falls outside the range from 0 to timeCost*60.
		mask.gameObject.SetActive (isCoolDown);
		
		lockUI.gameObject.SetActive (Factory.mountSkills[skillIdx].level < 1);   //没有开启时的蒙版图层
	}	
	
	public void ClearMask(){
		calculateTime = -1;
		time.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Formats whole seconds with every part padded to two digits: HH:MM:SS from one hour up, MM:SS
	/// from one minute up, otherwise 00:SS. For example, 3725 gives 01:02:05 and 75 gives 01:15.
	/// </summary>
	public string floatToTime(int t){
		int hour ,minute ,second;
		string strhour = string.Empty;
		string strminute = string.Empty;
		string strsecond = string.Empty;
		if(t >= 3600){
			hour = t / 3600;
			minute = (t- hour*3600)/60;
			second = (t - hour * 3600 - minute * 60);
			if(hour < 10){
				strhour = string.Format("0{0}",hour);
			}else{
				strhour =string.Format("{0}",hour);
			}
			if(minute < 10){
				strminute = string.Format("0{0}",minute);
			}else{
				strminute = string.Format("{0}",minute);
			}
			if(second < 10){
				strsecond = string.Format("0{0}",second);
			}else{
				strsecond = string.Format("{0}",second);
			}
			return string.Format("{0}:{1}:{2}",strhour,strminute,strsecond);
		}else if(t >= 60){
			minute = t/60;
			second = t - minute*60;
			if(minute < 10){
				strminute = string.Format("0{0}",minute);
			}else{
				strminute = string.Format("{0}",minute);
			}
			if(second < 10){
				strsecond = string.Format("0{0}",second);
			}else{
				strsecond = string.Format("{0}",second);
			}
			return string.Format("{0}:{1}",strminute,strsecond );
		}else if(t < 60){
			second = t;
			if(second < 10){
				strsecond = string.Format("0{0}",second);
			}else{
				strsecond = string.Format("{0}",second);
			}
			return string.Format("00:{0}",strsecond);
		}
		return string.Empty;
	}
	
	
	/// <summary>
	/// Passed to BuyDialog.ShowCoin2 as the purchase callback. It ends the cooldown and sets the
	/// end time to now, so a later Start also finds none, and it deducts the price the click
	/// handler showed.
	/// </summary>
	private void onBuy(){                  //OnBuyCallback回调的onBuy
		
		ClearMask();
		
		info.dateTimeCost = System.DateTime.Now;
		
		switch(skillIdx){
		case 1000:
		case 1001:
			Factory.Coin -= 600;
			break;
		case 1002:
		case 1003:
			Factory.Coin -= 1500;
			break;
		}
		BuyDialog.Hide();
	}
	
	/// <summary>
	/// progressbar的UI上的倒计时
	/// </summary>
	/// <returns>The time.</returns>
	IEnumerator UseTime(){                 //用一个携程来在UI上显示倒计时
		
		UsingS.gameObject.SetActive (true);
		
		float count = 0;
		
		fire.transform . localPosition = new Vector3(0,81,0);
		
		fire.gameObject.SetActive(true);
		
		StartCoroutine("fireShine");                     //按右手的瞬间，右手就开始有了烈火烧的动画
		
		while(true){
			
			// count rises once a second, so the bar drains from 1 toward 0 over 30 steps.
			// Meanwhile the fire sprite drops 2.1 units per step, from y 81 to y 18.
			UsingS.GetComponent<UIProgressBar>().value = 1 - count / 30;
			
			fire.transform.localPosition += new Vector3(0,-2.1f,0);
			
			count ++;
			
			yield return new WaitForSeconds(1);        //循环实现progressbar的渐变过程
			
			if(count >= 30){                          //挖掘精修是0.5分钟
				UsingS.GetComponent<UIProgressBar>().value = 1;
				UsingS.gameObject.SetActive(false);
				// Stopping by name works here because both coroutines were started with the string
				// overload of StartCoroutine.
				StopCoroutine("fireShine");
				StopCoroutine("UseTime");
			}
			
		}
	}

 	 IEnumerator fireShine(){
	 	// Cycles through six sprite names, one every 0.1 s, until UseTime stops it.
	 	string[] firePic = new string[]{"z12","z13","z14","z15","z16","z17" };
	 	
		while (true) {
		  foreach (string s in firePic) {
			fire.spriteName = s;

			yield return new WaitForSeconds(0.1f);
				}
		  }
 	 
	}

}
