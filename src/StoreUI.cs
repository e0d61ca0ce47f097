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

	void Awake()
	{
		instance = this;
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
}
