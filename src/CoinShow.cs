using UnityEngine;

/// <summary>
/// Shows the spendable coin balance and opens the coin shop from its buy button; redraws on any
/// attribute change.
/// </summary>
public class CoinShow : MonoBehaviour {

	public Button buyBtn;
	public UILabel coinShow;

	// Use this for initialization
	void Start () {
		// Subscribes a new anonymous handler each Start and never removes it, so the handler
		// outlives this object.
		Factory.attributeChangeListener += delegate(AttributeType attr) {
			Refresh ();
		};
		buyBtn.eClick += delegate(GameObject target) {
			CoinShop.Show();
		};	
		Refresh ();
	}

	void Refresh()
	{
		if (coinShow != null) {
			coinShow.text = string.Format ("x{0}", Factory.TotalCoin);
		}
	}
}
