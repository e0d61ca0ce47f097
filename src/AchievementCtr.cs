/*
 * Drives one achievement row. Redraw paints it from Factory.GetAchievementStatus and PlayerPrefs
 * flags, and OnClick claims and applies the reward. coinMoveShow then animates the reward away.
 * SetAchievement must run before Start or Redraw, because both do nothing while info is null;
 * AchievementTypeCtr sets it right after instantiating the row and then calls Redraw. A status
 * above zero shows the bonus marker, zero allows sharing, and below zero greys the button.
 */
using UnityEngine;
using System.Collections;

public class AchievementCtr : MonoBehaviour
{
    AchievementInfo info;
    public UILabel bonus;
    public UILabel coinNum;
    public UILabel name;
    public UILabel desc;
    Button btn;

    void Awake()
    {
        btn = gameObject.GetComponent<Button>();
        if (btn != null)
        {
            btn.eClick += (target) => OnClick();
        }

        // info is read at click time, so sharing uses whatever SetAchievement last stored.
        transform.FindChild("share").GetComponent<Button>().eClick += (target) =>
        {
            WeiXin.Show(null, info.id);
        };

        // Every row hears every reached achievement; OnAchievementReach filters by id.
        Factory.achievementListener += OnAchievementReach;
    }

    void OnDestroy()
    {
        Factory.achievementListener -= OnAchievementReach;
    }

    // Use this for initialization
    void Start()
    {
        Redraw();
    }

    // Update is called once per frame
    void Update()
    {
        // The share flag lives in PlayerPrefs under "achivmentID"+id+"isShare", e.g.
        // achivmentID101isShare; any non-zero value counts as shared, and once set the button is
        // hidden every frame.
        info.isShared = PlayerPrefs.GetInt("achivmentID" + info.id + "isShare", 0) == 0 ? false : true;

        if(info.isShared)
        {
            transform.FindChild("share").gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        if(info == null)
        {
            return;
        }

        bonus.gameObject.SetActive(false);
        int status = Factory.GetAchievementStatus(info.id);
        // Share appears only when status is 0, the row is not yet shared and the share text is
        // non-empty.
        transform.FindChild("share").gameObject.SetActive(status == 0 && !info.isShared && !info.shareDesc.Equals(string.Empty));

        if (!WeiXin.IsEnableShare())
        {
            transform.FindChild("share").gameObject.SetActive(false);
        }

        // Below 1 nothing is claimable; the share button has already been updated by then.
        if (status < 1)
            return;

        // Claiming sets this id's status to 0 and lowers the pending count by one before the
        // reward is applied.
        Factory.achievement[info.id] = 0;
        --Factory.achieveCount;
        Operate.UpdateAchiFlag();

        if(info.type == AchievementType.Item || info.type == AchievementType.MoveMoutain)
        {
            // For these types gold is a percentage: gold 5 adds 0.05 to the speed bonus, which
            // UpdateSpeed then applies.
            float add = (float)info.gold / 100;
            Factory.chengjiuSpeedAdd += add;
            Factory.UpdateSpeed();
        }
        else if(info.type == AchievementType.Lucky)
        {
            float add = (float)info.gold / 100 ;
            MountainCtr.achivementAddBaoji += add;
        }
        else if (info.type == AchievementType.Excavate)
        {
            float add = (float)info.gold/100 ;
            MountainCtr.achivementAddAtk += add;
        }
        else
        {
            // Every other type pays gold straight into the coin total.
            Factory.Coin += (ulong)info.gold;
        }

        // coinMoveShow also writes the reward-taken PlayerPrefs flag that Redraw reads.
        StartCoroutine("coinMoveShow");

        //获得成就自动弹出分享界面
        if (info.id == 101 || info.id == 201 || info.id == 501 || info.id == 601 || info.id == 702 || info.id == 102 || info.id == 301 || info.id == 202|| info.id == 401)
        {
            WeiXin.Show(null, info.id);
        }
        // Milestone share prompts use the last two digits of the id, e.g. id 308 gives 308 % 100 =
        // 8 for these types.
        if(info.type == AchievementType.Friend || info.type == AchievementType.Son || info.type == AchievementType.HitCount|| info.type == AchievementType.Building||info.type == AchievementType.Kill || info.type == AchievementType.Excavate)
        {
            if (info.id % 100 == 8)
            {
                WeiXin.Show(null, info.id);
            }
        }
        else if(info.type == AchievementType.MoveMoutain || info.type == AchievementType.Item)
        {
            if (info.id % 100 == 10)
                WeiXin.Show(null, info.id);
        }
        else
        {
            if (info.id % 100 == 6)
            {
                WeiXin.Show(null, info.id);
            }
        }
    }

    public void Redraw()
    {
        if (info == null)
        { 
            return;
        }

        int status = Factory.GetAchievementStatus(info.id);
        // Non-negative status shows the button white, negative grey.
        if (status >= 0)
        {
            btn.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            btn.GetComponent<UISprite>().color = Color.gray;
        }

        if(info.type == AchievementType.Lucky)
        {
            transform.Find("coin_icon").GetComponent<UISprite>().spriteName = "21040";
        }

        if (info.type == AchievementType.Excavate)
        {
            transform.Find("coin_icon").GetComponent<UISprite>().spriteName = "21045_5";
        }

        if(info.type == AchievementType.MoveMoutain ||  info.type == AchievementType.Item)
        {
            // depth is lowered only when first switching to this sprite, so repeated Redraws don't
            // keep decrementing it.
            if (transform.Find("coin_icon").GetComponent<UISprite>().spriteName != "10045")
                transform.Find("coin_icon").GetComponent<UISprite>().depth--;
            transform.Find("coin_icon").GetComponent<UISprite>().spriteName = "10045";
        }

        info.isGetReward = PlayerPrefs.GetInt("achivRewardIsGeted" + info.id, 0) == 0 ? false : true;
        info.isShared = PlayerPrefs.GetInt("achivmentID" + info.id + "isShare", 0) == 0 ? false : true;

        transform.FindChild("share").gameObject.SetActive(status == 0 && !info.isShared && !info.shareDesc.Equals(string.Empty));

        bonus.gameObject.SetActive(status > 0);

        if (info.type == AchievementType.MoveMoutain || info.type == AchievementType.Item || info.type == AchievementType.Lucky ||info.type == AchievementType.Excavate)
        {
            // Percentage-based types show e.g. x5%, the rest a plain amount such as x5.
            coinNum.text = string.Format("x{0}%", info.gold);
        }
        else
        {
            coinNum.text = string.Format("x{0}", info.gold);
        }

        name.text = info.name;
        desc.text = info.desc;
        // Reward text stays visible while the reward was never taken or is still claimable (bonus
        // shown).
        bool isCanGetReward = !info.isGetReward || bonus.gameObject.activeInHierarchy ? true : false ;
        coinNum.gameObject.SetActive(isCanGetReward);
        transform.Find("coin_icon").gameObject.SetActive(isCanGetReward);

        if (!coinNum.gameObject.activeInHierarchy)
        {
            transform.Find("rewarddesc").gameObject.SetActive(false);
        }


        // Share availability overrides the status checks above.
        if (!WeiXin.IsEnableShare())
        {
            transform.FindChild("share").gameObject.SetActive(false);
        }
    }

    void OnAchievementReach(AchievementInfo info)
    {
        if (info.id == this.info.id)
        {
            Redraw();
        }
    }

    public void SetAchievement(AchievementInfo info)
    {
        this.info = info;
    }

    IEnumerator coinMoveShow()
    {
        // Label and icon rise 50 units and fade to alpha 0 over 0.5 s, then are deactivated after
        // the same delay.
        TweenPosition.Begin(coinNum.gameObject, 0.5f, coinNum.transform.localPosition + new Vector3(0, 50, 0));
        TweenPosition.Begin(transform.Find("coin_icon").gameObject, 0.5f, transform.Find("coin_icon").localPosition + new Vector3(0, 50, 0));
        TweenAlpha.Begin(coinNum.gameObject, 0.5f, 0);
        TweenAlpha.Begin(transform.Find("coin_icon").gameObject, 0.5f, 0);
        PlayerPrefs.SetInt("achivRewardIsGeted" + info.id, 1);
        yield return new WaitForSeconds(0.5f);
        transform.Find("coin_icon").gameObject.SetActive(false);
        coinNum.gameObject.SetActive(false);
    }
}
