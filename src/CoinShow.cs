/*
 * Shows the spendable coin total on a label, refreshing whenever Factory announces an attribute
 * change, and opens the coin shop when the buy button is clicked.
 */
using UnityEngine;

public class CoinShow : MonoBehaviour {

	public Button buyBtn;
	public UILabel coinShow;

	// Use this for initialization
	void Start () {
		Factory.attributeChangeListener += OnAttributeChange;
		buyBtn.eClick += delegate(GameObject target) {
			CoinShop.Show();
		};	
		Refresh ();
	}

	/// <summary>
	/// Removing the handler keeps the static event from calling into this destroyed component.
	/// </summary>
	void OnDestroy () {
		Factory.attributeChangeListener -= OnAttributeChange;
	}

	void OnAttributeChange (AttributeType attr) {
		Refresh ();
	}

	void Refresh()
	{
		if (coinShow != null) {
			coinShow.text = string.Format ("x{0}", Factory.TotalCoin);
		}
	}
}
