using UnityEngine;

/// <summary>
/// The store screen: the building rows, the item cells and the skill cells.
/// </summary>
public class StoreUI : MonoBehaviour
{
	static StoreUI instance;

	public LevelInfo[] levels;
	public ItemCtr[] items;
	public SkillItem[] skills;
	public MyItems myItems;

	void Awake()
	{
		instance = this;
		// The tutorial's arrows on this screen, drawn by NewBie at their steps.
		NewBie.arraw1 = levels[0].arraw;
		NewBie.arraw5 = levels[1].arraw;
		NewBie.arrawSkill = skills[0].transform.Find("arraw").gameObject;
	}

	public static void Redraw()
	{
		if (instance == null)
			return;
		foreach (LevelInfo level in instance.levels)
			level.Redraw();
		foreach (ItemCtr item in instance.items)
			item.Redraw();
		foreach (SkillItem skill in instance.skills)
			skill.Redraw();
	}

	/// <summary>
	/// The list of owned items fills only at its start, and its Redraw adds cells: after a buy it is
	/// emptied and filled anew, while shown (its start has run).
	/// </summary>
	public static void RedrawMyItems()
	{
		if (instance == null || !instance.myItems.gameObject.activeInHierarchy)
			return;
		foreach (Transform cell in instance.myItems.transform)
			Destroy(cell.gameObject);
		instance.myItems.Redraw();
	}
}
