/*
 * ChargeSku names the purchasable SKUs and maps each to an amount, with 1 for unknown names.
 * ChargeDialog is a single dialog for either the son-doubling offer or the level activation offer,
 * chosen by showType. Submitting the son offer is paid with in-game coins and settled at once
 * through OnFinishCharge. The level offer goes out through ChargeDelegate.Charge, and its result
 * comes back later on the onFinishPendingTransaction event. OnFinishCharge grants the reward for
 * whichever SKU completed.
 */
using System.Collections;
using UnityEngine;

public class ChargeSku  {
    public static string DuplicateSon  = "DuplicateSon";
    public static string ActivateLevel = "activate_level";
    public static string Coin400       = "coin_400";
    public static string Coin1200      = "coin_1200";
    public static string Coin3600      = "coin_3600";
    public static string Coin40000     = "coin_40000";
    public static string Coin85000     = "coin_85000";

    /// <summary>
    /// SKU names are compared with string equality, and any name not listed returns 1.
    /// </summary>
    public static int GetAmount(string sku) {
    if (sku == ChargeSku.DuplicateSon) {
        return 600;
    } else if (sku == ChargeSku.ActivateLevel) {
        return 600;
    } else if (sku == ChargeSku.Coin400) {
        return 600;
    } else if (sku == ChargeSku.Coin1200) {
        return 1200;
    } else if (sku == ChargeSku.Coin3600) {
        return 3000;
    } else if (sku == ChargeSku.Coin40000) {
        return 40000;
    } else if (sku == ChargeSku.Coin85000) {
        return 85000;
    } else {
        return 1;
    }
}
}

public class ChargeDialog : MonoBehaviour {
    private static ChargeDialog instance;
	
    public UILabel descLabel;
    public UILabel titleLable;
    public Button closeBtn;
    public Button submitBtn;
    public Button restoreBtn;
    public UISprite icon;
    public Button openBtn;
    /// <summary>
    /// Decides which text Update shows, what OnCharge does, and is set by Show; it starts as
    /// DuplicateSon.
    /// </summary>
    private string showType;
	

    private void Awake() {
        instance = this;
        showType = ChargeSku.DuplicateSon;
        // Subscribed here and removed in OnDestroy so the static event does not keep calling a
        // destroyed dialog.
        ChargeDelegate.onFinishPendingTransaction += OnFinishCharge;
        Hide();

		
        closeBtn.eClick += delegate (GameObject target) {
            Hide();
        };
		
        submitBtn.eClick += delegate (GameObject target) {
            // The dialog closes only when OnCharge succeeds, and OnCharge returns false only when
            // there are too few coins for the son offer.
            if(OnCharge()) {
                Hide();
            }
        };
		
        openBtn.eClick += delegate (GameObject target) {
            Show(ChargeSku.DuplicateSon);
        };
    }

    private void OnDestroy() {
        ChargeDelegate.onFinishPendingTransaction -= OnFinishCharge;
    }
	
    // Update is called once per frame
    private void Update() {
        // The text is refreshed every frame so the son count stays current. At one trillion or
        // less the offer doubles the count; above that it adds one trillion, matching the grant in
        // OnFinishCharge.
        if(showType == ChargeSku.DuplicateSon) {
            if(Factory.Total <= 1000000000000L) {
                descLabel.text = string.Format("當前有{0}個兒孫\n花費 {1} 可讓當前兒孫翻倍", Util.StrNumber(Factory.Total), "1200金幣");
            } else {
                descLabel.text = string.Format("當前有{0}個兒孫\n花費 {1} 可讓當前兒孫增加1萬億", Util.StrNumber(Factory.Total), "1200金幣");
            }
        }
    }

    public static void Hide() {
        if(null == instance) {
            return;
        }
        instance.gameObject.SetActive(false);
    }
	
    public static void Show(string type) {
        if(null == instance) {
            return;
        }
        instance.showType = type;
        // The activation offer is shown only while Factory.IsLimit(Type.EMILY) is true; otherwise
        // a message box is shown and the dialog stays closed.
        if(type == ChargeSku.ActivateLevel) {
            bool isLimit = Factory.IsLimit(Type.EMILY);
            if(!isLimit) {
                MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("chargeDialog_prompt_desc"));
                return;
            }
            instance.titleLable.text = TxtReader.LocalString("chargeDialog_titleLable");
            instance.icon.spriteName = "20500";
            instance.descLabel.text = TxtReader.LocalString("chargeDialog_descLable");

            instance.submitBtn.transform.FindChild("Label").GetComponent<UILabel>().text = "立即氪金！";
        } else if(type == ChargeSku.DuplicateSon) {
            instance.titleLable.text = TxtReader.LocalString("chargeDialog_titleLable2");
            instance.icon.spriteName = "60000";
            instance.submitBtn.transform.FindChild("Label").GetComponent<UILabel>().text = "立即購買！";
        }
        instance.gameObject.SetActive(true);
    }
	
    /// <summary>
    /// Shakes the given label the same way as the buy dialog, but stops at once if either tween
    /// component is missing.
    /// </summary>
    IEnumerator ClueAni( GameObject owner ) {
        TweenColor tc = owner.GetComponent<TweenColor>();
        TweenScale ts = owner.GetComponent<TweenScale>();
        if(tc == null || ts == null) {
            yield break;
        }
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
    }
	
    private bool OnCharge() {
        if(showType == ChargeSku.DuplicateSon) {
            // At least 1200 coins are needed; with fewer the description label shakes and the
            // dialog stays open.
            if(Factory.TotalCoin < 1200) {
                StartCoroutine(ClueAni(descLabel.gameObject));
                return false;
            }
            Factory.HistoryCoinCost += 1200;
            StoreUI.Redraw();
            Operate.UpdateStoreFlag();
            // The son offer calls the completion handler directly instead of going through
            // ChargeDelegate.
            OnFinishCharge(ChargeSku.DuplicateSon, 1);
            return true;
        } else {
            // Returns true right after starting the charge, so the dialog closes before the result
            // arrives through the event.
            ChargeDelegate.Charge(showType, 1);
            return true;
        }
    }
	
    /// <summary>
    /// CoinShop listens to the same event, and each handler acts only on its own SKUs. For example,
    /// a Total of 5e11 grants 5e11 sons, doubling them, while a Total of 3e12 grants the cap of
    /// 1e12.
    /// </summary>
    private void OnFinishCharge( string sku, int count ) {
        Debug.Log("OnFinishCharge Sku = " + sku + ", count = " + count);
        if(sku == ChargeSku.DuplicateSon) {
            ulong son = 0;
            if(Factory.Total <= 1000000000000L) {
                son = Factory.Total;
            } else {
                son = 1000000000000L;
            }
            Factory.HistoryCount += son;
            // The DCVirtualCurrency call is wrapped so an exception from it is logged and does not
            // stop the message box or the achievement check.
            try {
                Debug.Log("******************************OnFinishCharge");
                DCVirtualCurrency.OnChargeOnlySuccess(6, "CNY", Ad.Channel);
            } catch(System.Exception e) {
                Debug.LogException(e);
            }
            MessageBox.Show(string.Empty, "提示", string.Format(TxtReader.LocalString("chargeDialog_getson_count"), son));
            Factory.CheckAchievement();
        } else if(sku == ChargeSku.ActivateLevel) {
            // Activation lifts the EMILY limit, adds 1800 coins and saves at once.
            Factory.ActivityLimit(Type.EMILY);
            Factory.Coin += 1800;
            Factory.Save();
            MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("chargeDialog_open_level"));
        }
    }
}
