/*
 * Keeps one static instance of an unlock box that other code opens with Show. Its buttons close
 * it, start a 600-coin purchase whose success lifts the level limit through Factory and saves, or
 * show a code box and open a web page.
 */
using System;
using UnityEngine;

public class LevelLimitBox : MonoBehaviour {

    private static LevelLimitBox instance;
    public Button closeBtn;
    public Button buyBtn;
    public Button wechatBtn;
    public UILabel desc;
    public GameObject codebox;
    private string url = "http://likes.example/fblikes";
    void Awake()
    {
        instance = this;
        // Hide runs after instance is set, so the box starts hidden and Show can still reach it
        // later.
        Hide();
        closeBtn.eClick += (obj) =>
        {
            Hide();
        };
        buyBtn.eClick += (obj) =>
        {
            Hide();
            BuyDialog.ShowCoin("20505", TxtReader.LocalString("levellimitbox_solve"), 600, -1, TxtReader.LocalString("levellimitbox_open"), OnBuy);
        };
        wechatBtn.eClick += (obj) =>
        {
            Hide();
            codebox.gameObject.SetActive(true);
            Application.OpenURL(url);
            
        };
        wechatBtn.gameObject.SetActive(false);//first must be false for event disable.
        wechatBtn.gameObject.SetActive(true);
    }

    void Start()
    {
        // The description is chosen once, from the open_gift init setting, which defaults to "0".
        if(Init.GetInitSetting("open_gift", "0").Equals("0"))
            desc.text = TxtReader.LocalString("levellimitbox_open2");
        else
            desc.text = TxtReader.LocalString("levellimitbox_open3");
    }
	
    public static void Hide()
    {
        if (instance != null)
            instance.gameObject.SetActive(false);
    }

    public static void Show()
    {
        if (instance == null)
            return;
        instance.gameObject.SetActive(true);
    }


    void OnBuy()
    {
        BuyDialog.Hide();
        // Records the 600 coins spent and saves before reporting success.
        Factory.HistoryCoinCost += 600;
        Factory.ActivityLimit(0);

        Factory.Save();
        MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("levellimitbox_open_succeed"));
        Factory.CheckAchievement();
    }
}
