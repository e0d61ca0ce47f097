/*
 * Shows one shared purchase dialog and settles the purchase when the buy button is pressed. Show
 * prices the item in the son currency, while ShowCoin and ShowCoin2 price it in coins. Each of
 * them stores the cost, the currency type and a callback on the single instance, then shows the
 * dialog. The buy handler checks the stored cost against Factory.Total or Factory.TotalCoin. If
 * the balance is too low, it shakes the cost label, and for coins it then opens CoinShop.
 * Otherwise it runs the callback, records the purchase and calls Factory.InitLevelAdd. Every
 * static method does nothing until Awake has set the instance.
 */
using System.Collections;
using UnityEngine;

public delegate void OnBuyCallback();

public class BuyDialog : MonoBehaviour {
    /// <summary>
    /// Set in Awake; until then every static method returns without doing anything.
    /// </summary>
    private static BuyDialog instance;
	
    //尝试购买物品，如果成功，则执行回调函数
    public UISprite iconSprite;
    public UILabel titleLabel;
    public UILabel costLabel;
    public UILabel totalLabel;
    public UILabel descLabel;
    public Button close;
    public Button buy;
	
    /// <summary>
    /// The callback, cost and costType written by the last Show call are what the buy handler
    /// reads.
    /// </summary>
    private OnBuyCallback cb;
    private long cost;
    private CostType costType;
	

    // Use this for initialization
    private void Awake() {
        instance = this;
        // Hide is called after instance is set so the dialog starts hidden, and only shows again
        // when one of the Show methods is called.
        Hide();
		
        close.eClick += delegate (GameObject target) {
            Hide();
        };
		
        buy.eClick += delegate (GameObject target) {
            // Picks the check by the currency that the last Show call chose.
            switch(costType) {
            case CostType.Son:
                CostBySon();
                break;
            case CostType.Coin:
                CostByCoin();
                break;
            }
        };

    }
	
    private void CostBySon() {
        // The cost is cast to ulong to compare it with the unsigned total; a total that is exactly
        // equal to the cost is enough.
        if((ulong)cost > Factory.Total) {
            Debug.Log(Factory.Total + " < " + cost);
            StartCoroutine(ClueAni()); //钱不够抖动
            return;
        }
			
        // With no callback nothing happens: no purchase is recorded and InitLevelAdd is not
        // called.
        if(cb != null) {
            cb();
            DCItem.buy(instance.titleLabel.text, "道具", 1, 1, "儿孙");
            Factory.InitLevelAdd();
        }
    }
	
    private void CostByCoin() {
        if((ulong)cost > Factory.TotalCoin) {
            Debug.Log(Factory.TotalCoin + " < " + cost);
            StartCoroutine(ClueAni()); //钱不够抖动
            return;
        }
			
        if(cb != null) {
            cb();
            DCItem.buy(instance.titleLabel.text, "道具", 1, 1, "金币");
            Factory.InitLevelAdd();
        }
    }

    /// <summary>
    /// Plays the colour and scale tweens on the cost label, waits for the colour tween to finish,
    /// plays it back, then resets the scale. For a coin price it ends by opening the coin shop.
    /// </summary>
    IEnumerator ClueAni() {
        TweenColor tc = costLabel.GetComponent<TweenColor>();
        TweenScale ts = costLabel.GetComponent<TweenScale>();
        tc.PlayForward();
        ts.PlayForward();
        while(tc.enabled) {
            yield return null;
        }
        tc.PlayReverse();
        while(tc.enabled) {
            yield return null;
        }
        ts.ResetToBeginning();
		
        if(costType == CostType.Coin) {
            CoinShop.Show();
        }
    }
	
    public static void Hide() {
        if(null == instance) {
            return;
        }
        instance.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// A negative total hides the total label. Icons k1 to k6 show the total as a skill level, and
    /// all other icons show it as a running total.
    /// </summary>
    public static void Show(string iconName, string title, long cost, long total, string desc, OnBuyCallback cb) {
        if(null == instance) {
            return;
        }
		
        instance.iconSprite.spriteName = iconName;
        instance.iconSprite.MakePixelPerfect();
        instance.titleLabel.text = title;
        instance.costLabel.text = string.Format(TxtReader.LocalString("current_need_soncost"), Util.StrNumber(cost));
        instance.totalLabel.gameObject.SetActive(total >= 0);
        if(iconName.Equals("k1") || iconName.Equals("k2") || iconName.Equals("k3") || iconName.Equals("k4") || iconName.Equals("k5") || iconName.Equals("k6")) {
            instance.totalLabel.text = string.Format(TxtReader.LocalString("current_skill_level"), Util.StrNumber(total));
        } else {
            instance.totalLabel.text = string.Format(TxtReader.LocalString("current_total"), Util.StrNumber(total));
        }
        
        instance.descLabel.text = desc;
        instance.cb = cb;
        instance.costType = CostType.Son;
        instance.cost = cost;
        // The dialog is activated only after all of its fields and the purchase state are filled
        // in.
        instance.gameObject.SetActive(true);
        
        instance.buy.transform.FindChild("Label").GetComponent<UILabel>().text = "立即派遣!!!";
    }
    
    /// <summary>
    /// Same as Show but priced in coins; the total label's text is only set when the total is zero
    /// or more.
    /// </summary>
    public static void ShowCoin(string iconName, string title, long cost, long total, string desc, OnBuyCallback cb) {
        if(null == instance) {
            return;
        }
        instance.iconSprite.spriteName = iconName;
        instance.iconSprite.MakePixelPerfect();
        instance.titleLabel.text = title;
        instance.costLabel.text = string.Format(TxtReader.LocalString("current_need_coincost"), Util.StrNumber(cost));
        if(total < 0) {
            instance.totalLabel.gameObject.SetActive(false);
        } else {
            instance.totalLabel.gameObject.SetActive(true);
            if(iconName.Equals("k1") || iconName.Equals("k2") || iconName.Equals("k3") || iconName.Equals("k4") || iconName.Equals("k5") || iconName.Equals("k6")) {
                instance.totalLabel.text = string.Format(TxtReader.LocalString("current_skill_level"), Util.StrNumber(total));
            } else {
                instance.totalLabel.text = string.Format(TxtReader.LocalString("current_total"), Util.StrNumber(total));
            }
        }
        instance.descLabel.text = desc;
        instance.cb = cb;
        instance.costType = CostType.Coin;
        instance.cost = cost;
        instance.gameObject.SetActive(true);
        instance.buy.transform.FindChild("Label").GetComponent<UILabel>().text = TxtReader.LocalString("chargeDialog_rightnow2");
    }
    
    /// <summary>
    /// Coin-priced variant with no total line at all.
    /// </summary>
    public static void ShowCoin2(string iconName, string title, long cost, string desc, OnBuyCallback cb) {
        if(null == instance) {
            return;
        }
        instance.iconSprite.spriteName = iconName;
        instance.iconSprite.MakePixelPerfect();
        instance.totalLabel.gameObject.SetActive(false);
        instance.titleLabel.text = title;
        instance.costLabel.text = string.Format(TxtReader.LocalString("current_need_coincost"), Util.StrNumber(cost));
        instance.descLabel.text = desc;
        instance.cb = cb;
        instance.costType = CostType.Coin;
        instance.cost = cost;
        instance.gameObject.SetActive(true);
        instance.buy.transform.FindChild("Label").GetComponent<UILabel>().text = TxtReader.LocalString("chargeDialog_rightnow2");
    }
}
