/*
 * Draws one production level row and handles buying units for it. The add button opens a purchase
 * dialog, or an unlock, charge or warning box while the level is still gated. An accepted purchase
 * runs OnBuy, which updates shared Factory totals, redraws the row and reopens the dialog for the
 * next unit. Redraw hides the row behind a mask until a unit is owned. After that it fills the row
 * with item graphics, as conveyor strips for most levels and as shrinking rows of sprites for
 * level 10, and spawns walking figures up to a count that grows with the amount owned. Several
 * steps also advance the shared NewBie tutorial state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelInfo : MonoBehaviour {

    public Level level;
    public GameObject mask;
    public UILabel totalLabel;
    public UILabel speedLabel;
    public Button addBtn;
    public UISprite background;
    public GameObject itemPrefab;
    public Transform itemRoot;
    public GameObject personPrefab;
    public Transform personRoot;
    public GameObject bar;
    public UISprite[] lines;
    public UIAtlas atlas;
    public GameObject arraw;
    public UILabel arrawDesc;
    /// <summary>
    /// Only y and height are used, as the vertical bounds handed to each spawned figure.
    /// </summary>
    public Rect rect;
    /// <summary>
    /// Vertical band for figure spawn heights; minY is also the base height of the first item row
    /// in DrawItems2.
    /// </summary>
    public int minY = -135;
    public int maxY = -30;

	void Awake () {
        // Each click first advances the tutorial if it is waiting on this level's button. A level
        // with no units is then gated in order: the Factory limit, then, for index 2 and above, at
        // least 10 units of levels[1], and only then the purchase dialog.
        addBtn.eClick += (obj) =>
        {
            if (NewBie.step == NewBieStep.CLICK_ADD && level.index == 1)
                NewBie.step = NewBieStep.EMPTY1;
            if (NewBie.step == NewBieStep.CLICK_ADD2 && level.index == 2)
                NewBie.step = NewBieStep.END;
            if (level.amount == 0) {
                if (Factory.IsLevelLimit(level.index))
                {
                    // Limited levels below index 9 open the unlock box; later ones go straight to
                    // the paid charge dialog.
                    if(level.index<9)
                        LevelLimitBox.Show();
                    else
                        ChargeDialog.Show(ChargeSku.ActivateLevel);
                    return;
                }
                if (level.index >= 2 && Factory.levels[1].amount < 10)
                {
                    MessageBox.Show(string.Empty, "提示",TxtReader.LocalString("levelinfo_grass"));
                    return;
                }
                // Nothing is owned yet, so the dialog shows the dark sprite variant (suffix _D)
                // and fixed text in place of the real name and description.
                BuyDialog.Show(level.itemSprite + "_D", "?????", level.Cost, 0, "??????????????????????", OnBuy);
            }else
                BuyDialog.Show(level.itemSprite, level.itemName, level.Cost, level.amount, level.desc, OnBuy);
        };

        // Stretches the mask two units past the screen width.
        mask.GetComponent<UISprite>().width = Util.Width + 2;
	}

    void Start()
    {
        // Lets a drag that starts on the add button scroll the enclosing scroll view.
        addBtn.GetComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }

    void OnBuy()
    {
        // Cost is read before amount changes, so the total grows by the price shown in the dialog
        // the player accepted.
        Factory.HistoryCost += (ulong)level.Cost;
        level.amount++;
        // Shared totals are refreshed before Redraw, which reads level.Speed for its label.
        Factory.UpdateSpeed();
        Operate.UpdateStoreFlag();
        Factory.CheckAchievement();
        Redraw();
        // After the first unit the dialog reopens with the new cost, so units can be bought in a
        // row. The tenth unit of level 1 instead closes it and sends the tutorial to the store
        // step.
        if (level.amount > 1){
            if (level.index == 1 && level.amount == 10){
                MessageBox.Show(string.Empty,string.Empty,CSVLoad.instance.guide[4]["guide_desc"]);
                NewBie.step = NewBieStep.CLICK_STORE;
                BuyDialog.Hide();
                return;
            }
            BuyDialog.Show(level.itemSprite, level.itemName, level.Cost, level.amount, level.desc, OnBuy);
        }else{
            BuyDialog.Hide();
            // The first unit closes the dialog. For levels 1 and 2 a guide text follows two
            // seconds later, and level 2 also hides the game-wide tutorial arrow.
            if (level.index == 1 && level.amount == 1)
                DelayShowMessage(2, CSVLoad.instance.guide[3]["guide_desc"]);
            else if (level.index == 2 && level.amount == 1)
            {
                GameUI.instance.arraw.SetActive(false);
                DelayShowMessage(2, CSVLoad.instance.guide[7]["guide_desc"]);
            }
        }
    }

    public void DelayShowMessage(int time, string msg)
    {
        StartCoroutine(_DelayShowMessage(time, msg));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so a zero time scale holds the message back.
    /// </summary>
    System.Collections.IEnumerator _DelayShowMessage(int time, string msg)
    {
        yield return new WaitForSeconds(time);
        MessageBox.Show(string.Empty, string.Empty, msg);
    }
	
    public void Redraw()
    {
        if (level == null)
            return;
        // With nothing owned the row shows only the mask and blank labels, and it skips drawing
        // items and figures.
        if (level.amount == 0)
        {
            mask.SetActive(true);
            bar.SetActive(false);
            totalLabel.text = string.Empty;
            speedLabel.text = string.Empty;
            background.enabled = false;
            return;
        }
        else
        {
            GetComponent<UISprite>().spriteName = level.background;
            background.enabled = true;
            mask.SetActive(false);
            bar.SetActive(true);
        }

        totalLabel.text = string.Format("{0}X{1}", level.itemName, Util.StrNumber(level.amount));
        speedLabel.text = string.Format("{0} /秒", Util.StrNumber(level.Speed));

        //建造生产样式
        if(level.index == 10)
            DrawItems2();
        else
            DrawItems();
        int max = MaxPerson;
        // Only the shortfall between MaxPerson and the existing children is spawned. Figures are
        // never removed here, so their number does not drop when MaxPerson falls, for example when
        // HighFrame turns off.
        for (int i = max - personRoot.childCount; i > 0; i--)
        {
            GameObject o = Util.InstantiateLayer(GameUI.instance.personPrefab, personRoot);
            o.GetComponent<Man>().ownerType = Man.OwnerType.Level;
            // Each figure starts at a random x across the screen and a random y between minY and
            // maxY.
            o.GetComponent<Man>().Init(
                new Vector3(UnityEngine.Random.Range(-Util.Width/2, Util.Width / 2), UnityEngine.Random.Range(minY, maxY), 0),
                new Rect(-Util.Width / 2, rect.y, Util.Width / 2, rect.height), Man.STATUS.正常出来);
            o.name = level.index.ToString();
            o.SetActive(true);
        }
    }


    /// <summary>
    /// 方块传送带样式
    /// </summary>
    void DrawItems()
    {        
        // The item's atlas width is the unit of each strip: a strip showing n items is n * w wide.
        int w = atlas.GetSprite(level.itemSprite).width;

        foreach (UISprite line in lines)
        {
            line.transform.localPosition = new Vector3(-Util.Width / 2, line.transform.localPosition.y, line.transform.localPosition.z);
            line.spriteName = level.itemSprite;
        }
               
        List<int> max_list = new List<int>();
        foreach (UISprite line in lines)
        {
            // A strip holds the screen width divided by its scale and the item width, rounded to
            // nearest; for example, width 720, scale 1 and w 40 give 18.
            max_list.Add((int)(Util.Width / line.transform.localScale.x / w + 0.5f));
        }        

        int amount = level.amount;
        // Items fill strips in order. For example, 30 items at 18 per strip give a first strip 720
        // wide and a second 12 * 40 = 480 wide, with the rest hidden. Without HighFrame only the
        // first strip is used, capped at its capacity.
        for (int i = 0; i < lines.Length; i++)
        {
            UISprite line = lines[i];
            if (amount <= 0 || (!GameUI.HighFrame && i > 0))
            {
                line.gameObject.SetActive(false);                
            }
            else
            {
                line.gameObject.SetActive(true);
                if (amount > max_list[i])
                {
                    line.width = max_list[i] * w;
                    amount -= max_list[i];
                }
                else
                {
                    line.width = amount * w;
                    amount = 0;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// 小人传送样式
    /// </summary>
    void DrawItems2()
    {
        // Level 10 does not use strips, so they are destroyed. The null check skips strips already
        // destroyed on an earlier redraw, which Unity compares equal to null.
        foreach (UISprite line in lines)
        {
            if (line != null)
                DestroyImmediate(line.gameObject);
        }

        int x0 = -Util.Width / 2;

        // i is the row, j the column within it, and y the vertical offset built up so far.
        int i = 0, j = 0, y = 0;
        int maxItems = MaxItems;

        for (int k = 0; k < level.amount; k++)
        {
            if (k >= maxItems)//防止在低配设备出现大量对象同屏显示出错
                break;

            GameObject go = null;
            string sprite = null;
            
            // Reused children keep their sprite, so each item's random look stays the same across
            // redraws. Only new items pick one of five names, 21000 to 21020 in steps of 5.
            if (itemRoot.childCount <= k)
            {
                go = Util.InstantiateLayer(itemPrefab, itemRoot);
                sprite = (21000 + 5 * UnityEngine.Random.Range(0, 5)).ToString();
            }
            else
            {
                go = itemRoot.GetChild(k).gameObject;
                sprite = go.GetComponent<UISprite>().spriteName;
            }

            UISprite si = go.GetComponent<UISprite>();
            si.spriteName = sprite;
            si.MakePixelPerfect();

            //对象实际宽高，和与相邻同伴间隔要根据i的大小做相应的缩放处理，以便在一个画框内实现等比缩放
            int w = (int)(si.width * Mathf.Pow(0.9f, i));
            int h = (int)(si.height * Mathf.Pow(0.9f, i));
            // Each further row shrinks by 10 percent and gets less padding and a smaller row step.
            // Row 0 has padding 50 and step 18; row 1 has scale 0.9, padding 40 and step 11; row 2
            // has scale 0.81, padding 30 and step 5, the minimum.
            int padding = 50 - i * 10;
            if (FrameControl.IsLow)
                padding += 10;
            int h_ = Mathf.Max(5, 25 - (i + 1) * 7);

            // Padding may go negative so items overlap, but by no more than half an item width.
            padding = Mathf.Max(padding, - w / 2);
            int wn = (Util.Width + padding) / (w + padding) + 1;//每行一定至少产生一个
            // With screen width 720, w 60 and padding 50, a row holds 770 / 110 + 1 = 8 items, and
            // the last one starts past the right edge.
            int x = x0 + j * (w + padding);

            go.transform.localPosition = new Vector3(x, minY + y, 0);

            // Higher rows get lower depth, so nearer rows draw over them; with minY -135 the first
            // row has depth 215.
            si.depth = -(minY + y) + 80;

            si.width = w;
            si.height = h;

            go.name = string.Format("{0}_{1}", i, j);

            j++;
            // A full row moves up one step, and the next row uses a smaller scale.
            if (j >= wn)
            {
                i++;
                j = 0;
                y += h_;
            }
        }
    }

    /// <summary>
    /// Number of walking figures: 1 without HighFrame, otherwise 1 to 6 rising with amount, so 10
    /// units give 3. Redraw only reads it when amount is at least 1.
    /// </summary>
    int MaxPerson
    {
        get
        {
            int max = 0;
            if(!GameUI.HighFrame)
            {
                max = 1;
            }else if (level.amount > 0 && level.amount <= 3)
            {
                max = 1;
            }
            else if (level.amount <= 6)
            {
                max = 2;
            }
            else if (level.amount <= 12)
            {
                max = 3;
            }
            else if (level.amount <= 19)
            {
                max = 4;
            }
            else if (level.amount <= 99)
            {
                max = 5;
            }
            else
            {
                max = 6;
            }
            return max;
        }
    }

    /// <summary>
    /// Upper bound on the items DrawItems2 draws: 50, or 20 without HighFrame.
    /// </summary>
    int MaxItems
    {
        get
        {
            int max = 50;
            if (!GameUI.HighFrame)
                max = 20;
            return max;
        }
    }

}
