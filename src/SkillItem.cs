using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The store cell of a mountain skill (index 1000 to 1005); a tap upgrades the skill, in sons
/// to a level below its costCondition and in coins from it.
/// </summary>
public class SkillItem : MonoBehaviour
{
	public int index;
	public string spriteName;
	public string itemName;
	public string desc;
	public string currentdesc;
	/// <summary>
	/// True until the skill is first bought.
	/// </summary>
	public bool isNew;
	public UILabel nameLabel;
	public UILabel levelLabel;

	void Awake()
	{
		spriteName = "k" + (index - 999);
		Dictionary<string, string> row = CSVLoad.instance.skill[index - 1000];
		itemName = row["item_name"];
		desc = row["desc"];
		currentdesc = row["current_desc"];
		isNew = PlayerPrefs.GetInt(Key, 1) == 1;
		Factory.skillitems[index] = this;

		GetComponent<Button>().eClick += (target) =>
		{
			MountainSkillInfo info = Factory.mountSkills[index];
			if (!info.isOpen || info.level >= info.maxLevel)
				return;
			if (info.type == CostType.Son)
				BuyDialog.Show(spriteName, itemName, (long)info.manCost, info.level, desc, OnBuy);
			else
				BuyDialog.ShowCoin(spriteName, itemName, info.coinCost, info.level, desc, OnBuy);
		};
	}

	void Start()
	{
		Redraw();
	}

	public void Redraw()
	{
		nameLabel.text = itemName;
		levelLabel.text = "Lv" + Factory.mountSkills[index].level;
	}

	void OnBuy()
	{
		MountainSkillInfo info = Factory.mountSkills[index];
		if (info.type == CostType.Son)
			Factory.HistoryCost += (ulong)info.manCost;
		else
			Factory.HistoryCoinCost += (ulong)info.coinCost;
		info.level++;
		isNew = false;
		if (NewBie.step == NewBieStep.CLICK_SKILL)
			NewBie.step = NewBieStep.CLICK_USESKILL;
		BuyDialog.Hide();
		Redraw();
	}

	public void Save()
	{
		PlayerPrefs.SetInt(Key, isNew ? 1 : 0);
	}

	string Key
	{
		get
		{
			return string.Format("skill_{0}_isnew", index);
		}
	}
}
