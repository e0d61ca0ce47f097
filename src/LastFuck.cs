/*
 * Keeps a static history of up to four records, each holding a formatted time, a kill total, a
 * 1-based type index and an auto flag, and persists it in PlayerPrefs under the keys
 * fuck_{slot}_dt, _kill, _index and _auto. New appends a record, AddKill and AutoFuck change the
 * newest one, and Restore and Save load and write the list. The component shows the list newest
 * first in four item slots. Awake stores the instance so the static calls can trigger Redraw when
 * the view exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class LastFuck : MonoBehaviour {
	public GameObject[] items;
	public Button[] buttons;
	/// <summary>
	/// Set in Awake so that static methods can redraw the live view, and null until then.
	/// </summary>
	static LastFuck instance;

	string[] names = new string[]{ 
		 "老灰阿A型",
		 "老灰阿B型",
		 "老灰阿C型",
		 "老灰阿D型",
		 "老灰阿E型",
		 "老灰阿F型"
	};

	string[] desc = new string[]{ 
		 "街霸玩多了！(最多驅趕當前兒孫的12%)",
		 "五美分最終形態！(最多驅趕當前兒孫的18%)",
		 "倭文：かげぶんしんのじゅつ！(最多驅趕當前兒孫的25%)",
		 "戰鬥力65536！(最多驅趕當前兒孫的30%)",
		 "肛蛋。(最多驅趕當前兒孫的35%)",
		 "人類補充計劃始動！(最多驅趕當前兒孫的40%)"
	};

	class Info{
		public string dt;
		public long kill;
		public int index;
		public bool auto;
	}
	static List<Info> infos = new List<Info>();

	public static void Restore(){
		infos.Clear();
		// Reads slots 0 to 3 in order and stops at the first slot with no saved time, so only a
		// run of filled slots starting at 0 is loaded.
		for(int i = 0; i <= 3; ++i){
			Info info = new Info();
			string dt = PlayerPrefs.GetString(string.Format("fuck_{0}_dt", i), string.Empty);
			if(string.IsNullOrEmpty(dt)){
				return;
			}
			info.dt = dt;
			info.kill = System.Convert.ToInt64(PlayerPrefs.GetString(string.Format("fuck_{0}_kill", i), "0"));
			info.index = PlayerPrefs.GetInt(string.Format("fuck_{0}_index", i), 0);
			info.auto = PlayerPrefs.GetInt(string.Format("fuck_{0}_auto", i), 0) == 1;

			infos.Add(info);
		}
	}

	public static void Save(){
		for(int i = 3; i >= 0; --i){
			if(infos.Count <= i)
				continue;
			
			PlayerPrefs.SetString(string.Format("fuck_{0}_dt", i), infos[i].dt);
			PlayerPrefs.SetString(string.Format("fuck_{0}_kill", i), infos[i].kill.ToString());
			PlayerPrefs.SetInt(string.Format("fuck_{0}_index", i), infos[i].index);
			PlayerPrefs.SetInt(string.Format("fuck_{0}_auto", i), infos[i].auto? 1 : 0);
		}
	}

	public static void New(int index){
		Info info = new Info();
		info.auto = false;
		info.dt = string.Format("{0:MM/dd HH:mm}", System.DateTime.Now);
		info.kill = 0;
		info.index = index;
		infos.Add(info);
		// Drops the oldest record, so the list never holds more than four.
		if(infos.Count > 4){
			infos.RemoveAt(0);
		}

		if(instance != null)
			instance.Redraw();
	}

	public static void AddKill(long l){
		// Assumes at least one record exists; an empty list makes this index -1.
		infos[infos.Count - 1].kill += l;
		if(instance != null)
			instance.Redraw();
	}

	public static void AutoFuck(){
		infos[infos.Count - 1].auto = true;
		if(instance != null)
			instance.Redraw();
	}

	void Awake(){
		instance = this;
		for(int i = 0; i < buttons.Length; ++i){
			RegisterClick(buttons[i], i);
		}
	}

	void RegisterClick(Button btn, int index){
		btn.eClick += delegate(GameObject target) {
			// Button i maps to the same newest-first record that Redraw puts in slot i.
			Info info = infos[infos.Count - 1 - index];
			// The names and desc arrays are indexed from 0 while info.index starts at 1, so valid
			// indexes are 1 to 6.
			MessageBox.Show(string.Format("300{0}0_1", info.index), names[info.index - 1], desc[info.index - 1], string.Empty, null);
		};
	}

	void OnEnable(){
		Redraw();
	}

	void Redraw(){
		// Assumes items has at least four entries, and unused slots are hidden.
		for(int i = 0; i < 4; ++i){
			if(infos.Count <= i){
				items[i].SetActive(false);
				continue;
			}

			Info info = infos[infos.Count - 1 - i]; //last to cur
			GameObject go = items[i];
			go.SetActive(true);

			go.transform.FindChild("auto").gameObject.SetActive(info.auto);
			go.transform.FindChild("icon").GetComponent<UISprite>().spriteName = string.Format("300{0}0_1", info.index);
			go.transform.FindChild("time").GetComponent<UILabel>().text = string.Format("{0}\n", info.dt);
			go.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}", Convert2String(info.kill));
			// Spreads the slots evenly across the width: with a width of 1000, slot 0 sits at 200
			// and slot 3 at 800.
			go.transform.localPosition = new Vector3(Util.Width * (i + 1) / 5f, go.transform.localPosition.y, 0);
		}
	}

	string Convert2String(long c){
		// Integer division truncates: 15,000,000 formats 1 with numberTostring2, and 45,000
		// formats 4 with numberTostring4. Values of 10^8 or more recurse on the quotient, so
		// 250,000,000 becomes "2" followed by the numberTostring suffix.
		if(c >= 100000000){
			return Convert2String(c / 100000000) + TxtReader.LocalString("numberTostring");
		}else
		if(c >= 10000000){
			return string.Format(TxtReader.LocalString("numberTostring2"), c / 10000000);
		}else
		if(c >= 1000000){
			return string.Format(TxtReader.LocalString("numberTostring3"), c / 1000000);
		}else
		if(c >= 10000){
			return string.Format(TxtReader.LocalString("numberTostring4"), c / 10000);
		}else{
			return c.ToString();
		}
	}
}
