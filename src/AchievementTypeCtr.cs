/*
 * Builds and keeps one achievement category panel. Start lays out one row per AchievementInfo of
 * its type, in a two-column grid under achiRoot. Update shows a badge counting rows whose bonus
 * marker is active. When this panel's Detail TweenScale is running, Update closes any sibling
 * panel that is fully open. Achievement.allAch must already be filled when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementTypeCtr : MonoBehaviour
{
    public AchievementType type;
    public GameObject achiRoot;
    List<AchievementInfo> contains;

    public UISprite achiCount;

    // Use this for initialization
    void Start()
    {
        SetAchievement();
        achiCount.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Factory.GetAchievementBounsCount() > 0)
        {

            showAchiCount();
        }
        else
        {
            achiCount.gameObject.SetActive(false);
        }
        //点击控制
        if (transform.FindChild("Detail").gameObject.GetComponent<TweenScale>().enabled == true)
        {
            // A sibling whose Detail has y scale 1 is fully open and is reversed, so only one
            // category stays expanded.
            foreach (Transform t in transform.parent)
            {
                Vector3 v = t.FindChild("Detail").localScale;
                if (v.y == 1 && !t.Equals(transform))
                {
                    t.FindChild("Detail").gameObject.GetComponent<TweenScale>().PlayReverse();
                }
            }
        }
    }

    public void showAchiCount()
    {
        int count = 0;
        for (int i = 0; i < achiRoot.transform.childCount; i++)
        {
            GameObject bonus = achiRoot.transform.GetChild(i).Find("bonus").gameObject;
            if (bonus.activeInHierarchy) count++;
            achiCount.gameObject.SetActive(count > 0);
            if (count > 0)
            {
                achiCount.GetComponentInChildren<UILabel>().text = count.ToString();
            }
        }



    }

    void SetAchievement()
    {
        contains = Achievement.allAch.ContainsKey(type) ? Achievement.allAch[type] : new List<AchievementInfo>();
        UISprite ach = achiRoot.GetComponent<UISprite>();
        // Layout uses 640-wide design units scaled by the sprite's actual width.
        float factor = ach.width / 640f;
        // Height fits ceil(n/2) rows of 90 plus a 40 margin, e.g. 5 items: (6/2)*90+40 = 310,
        // times factor.
        ach.height = (int)((((contains.Count + 1) / 2) * 90 + 40) * factor);

        for (int i = 0; i < contains.Count; i++)
        {
            float x = factor * (15 + ((i % 2) * 310));
            // Integer division picks the row: i = 3 gives column 1 at x 325 and -3/2 = -1, so y
            // -110, before scaling.
            float y = factor * ((-i / 2) * 90 - 20);

            GameObject go = Util.InstantiateLayer(Achievement.GetAchievementPrefab(), achiRoot.transform);
            go.GetComponent<UIDragScrollView>().scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            AchievementCtr ctr = go.GetComponent<AchievementCtr>();
            ctr.SetAchievement(contains[i]);
            go.transform.localPosition = new Vector3(x, y, 1);
            go.transform.localScale = new Vector3(factor, factor, 1);
            ctr.Redraw();
        }
    }



}
