using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An item of the store: 全局点击 raises output and taps (globalAdd, click), 增加部分产量 multiplies
/// building level's output by add.
/// </summary>
public class Item : MonoBehaviour
{
	public enum TYPE { 全局点击, 增加部分产量 }

	public TYPE type;
	public int index;
	public long count;
	public double globalAdd;
	public double click;
	public int add;
	public int level;
	public long cost;
	public string itemName;
	public string desc;
	public string sprite;

	void Awake()
	{
		count = System.Convert.ToInt64(PlayerPrefs.GetString(Key, "0"));
		foreach (Dictionary<string, string> row in CSVLoad.instance.items)
		{
			if (row["id"] == index.ToString())
			{
				itemName = row["name"];
				desc = row["desc"];
			}
		}
		Factory.items[index] = this;
	}

	public void Save()
	{
		// Saved as a string because PlayerPrefs has no 64-bit integer.
		PlayerPrefs.SetString(Key, count.ToString());
	}

	string Key
	{
		get
		{
			return string.Format("item_{0}_count", index);
		}
	}
}
