using UnityEngine;

/// <summary>
/// A cell showing an item and its count; a tap buys one more for sons.
/// </summary>
public class ItemCtr : MonoBehaviour
{
	public Item item;
	public UILabel nameLabel;
	public UILabel countLabel;
	public UISprite icon;

	void Awake()
	{
		GetComponent<Button>().eClick += (target) =>
		{
			BuyDialog.Show(item.sprite, item.itemName, item.cost, item.count, item.desc, OnBuy);
		};
	}

	void Start()
	{
		Redraw();
	}

	public void Redraw()
	{
		icon.spriteName = item.sprite;
		nameLabel.text = item.itemName;
		countLabel.text = "X" + item.count;
	}

	void OnBuy()
	{
		Factory.HistoryCost += (ulong)item.cost;
		item.count++;
		Factory.InitLevelAdd();
		Factory.UpdateSpeed();
		Redraw();
		BuyDialog.Hide();
		StoreUI.Redraw();
		StoreUI.RedrawMyItems();
	}
}
