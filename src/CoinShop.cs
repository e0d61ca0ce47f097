/*
 * Runs the coin shop panel. Each of the five buttons starts a store charge for its coin SKU
 * through ChargeDelegate. Coins are granted only when the onFinishPendingTransaction event reports
 * a completed coin SKU. The handler then adds the fixed amount for that SKU to Factory.Coin, saves
 * and confirms with a message box. Awake also wires the buttons, fixes the panel layout and hides
 * the panel, and Show and Hide work through the single static instance.
 */
using UnityEngine;

public delegate void OnBoughtCallback();

public class CoinShop : MonoBehaviour {
    private static CoinShop instance;
	
    public Button coin_400;
    public Button coin_1200;
    public Button coin_3600;
    public Button coin_40000;
    public Button coin_85000;
    public Button close;

    private void Awake() {
        instance = this;
        close.eClick += delegate (GameObject target) {
            Hide();
        };
        // Subscribed here and removed in OnDestroy so a destroyed shop no longer receives
        // completions.
        ChargeDelegate.onFinishPendingTransaction += OnFinishCharge;
        coin_40000.gameObject.SetActive(true);
        coin_85000.gameObject.SetActive(true);
        // The panel is raised 100 units, and its background child is moved down 100 against that
        // offset and made 600 tall.
        transform.localPosition = new Vector3(0, 100, 0);
        transform.FindChild("background").localPosition = new Vector3(0, -100, 0);
        transform.FindChild("background").GetComponent<UISprite>().height = 600;
        transform.FindChild("alert").gameObject.SetActive(true);
		
        coin_400.eClick += delegate (GameObject target) {
            BuyCoin(ChargeSku.Coin400, 400);
        };
		
        coin_1200.eClick += delegate (GameObject target) {
            BuyCoin(ChargeSku.Coin1200, 1200);
        };
		
        coin_3600.eClick += delegate (GameObject target) {
            BuyCoin(ChargeSku.Coin3600, 3600);
        };

        coin_40000.eClick += delegate (GameObject target) {
            BuyCoin(ChargeSku.Coin40000, 40000);
        };
		
        coin_85000.eClick += delegate (GameObject target) {
            BuyCoin(ChargeSku.Coin85000, 85000);
        };
        // The panel is hidden after all its buttons are wired, and it is shown later through Show.
        Hide();
    }

    private void OnDestroy() {
        ChargeDelegate.onFinishPendingTransaction -= OnFinishCharge;
    }
	
    public static void Hide() {
        if(null == instance) {
            return;
        }
        instance.gameObject.SetActive(false);
    }

    public static void Show() {
        if(null == instance) {
            return;
        }
        instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only starts the store charge for one unit; coins are added later, in OnFinishCharge.
    /// </summary>
    private void BuyCoin( string sku, int amount ) {
        ChargeDelegate.Charge(sku, 1);
    }
	
    private void OnFinishCharge( string sku, int count ) {
        // Ignores the SKUs that ChargeDialog handles, since both listen to the same event.
        if(sku != ChargeSku.Coin400 && sku != ChargeSku.Coin1200 && sku != ChargeSku.Coin3600 && sku != ChargeSku.Coin40000 && sku != ChargeSku.Coin85000) {
            return;
        }
		
        Debug.Log("******************************OnFinishCharge sku:" + sku + ", Count:" + count);
		
        // The reported count is replaced by the fixed coin amount for the SKU; for example,
        // coin_3600 adds 3600 coins.
        if(sku == ChargeSku.Coin400) {
            count = 400;
        } else if(sku == ChargeSku.Coin1200) {
            count = 1200;
        } else if(sku == ChargeSku.Coin3600) {
            count = 3600;
        } else if(sku == ChargeSku.Coin40000) {
            count = 40000;
        } else if(sku == ChargeSku.Coin85000) {
            count = 85000;
        } else {
            return;
        }
		
        Factory.Coin += (ulong)count;
        Factory.Save();
        MessageBox.Show(string.Empty, "提示", string.Format("您成功购买了{0}金币", count));
    }
}
