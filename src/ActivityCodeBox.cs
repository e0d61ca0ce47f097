/*
 * Redeem-code dialog. Its buttons open, close and submit it. Activity posts the code with the
 * device id, then maps the server's JSON reply to a message box or a reward. A reply succeeds only
 * if it parses and has errno "0". After that, data.type 1 calls Factory.ActivityLimit(0) and
 * saves, and type 2 grants coins through Factory.ActivateAddCoin. The static instance lets Show
 * and Hide work from anywhere once Awake has run.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 激活码兑换界面
/// </summary>
public class ActivityCodeBox : MonoBehaviour
{
    static ActivityCodeBox instance;
    public Button closeBtn;
    public Button sendBtn;
    public Button openBtn;
    public Button wechatBtn;
    public UIInput activityCode;
    string fans_url = "http://fans.game.example/fblikes";

    static string ActivateURL = "http://codes.game.example/interfaces/ac.ashx";

    void Awake()
    {
        instance = this;
        // Hidden at once, but Awake has run, so the static handle and button handlers stay in
        // place while inactive.
        Hide();

        closeBtn.eClick += (target) => Hide();
        openBtn.eClick += (target) => Show();
        sendBtn.eClick += (target) => StartCoroutine(Activity());

        wechatBtn.transform.FindChild("Label").GetComponent<UILabel>().text = TxtReader.LocalString("fans_click_well");
        wechatBtn.eClick += (target) => Application.OpenURL(fans_url);
    }

    public static void Hide()
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(false);
        }
    }

    public static void Show()
    {
        if (instance == null)
        {
            return;
        }
        instance.gameObject.SetActive(true);
    }

    IEnumerator Activity()
    {
        string code = activityCode.value;
        // Empty input is rejected locally without sending a request.
        if (string.IsNullOrEmpty(code))
        {
            MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc"), string.Empty, null);
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("c", code);
        form.AddField("u", SystemInfo.deviceUniqueIdentifier);
        WWW www = new WWW(ActivateURL, form);
        yield return www;

        // Fails here only with an error and no body; an error that still carries a body goes on to
        // parsing.
        if (!string.IsNullOrEmpty(www.error) && string.IsNullOrEmpty(www.text))
        {
            MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc2"), string.Empty, null);
            yield break;
        }

        // 去掉服务器附加的脚本内容
        string jsonStr = www.text.Trim();
        // Everything from the first "<script" onward is cut, e.g. {"errno":0}<script>... becomes
        // {"errno":0}.
        int scriptIndex = jsonStr.IndexOf("<script");
        if (scriptIndex >= 0)
        {
            jsonStr = jsonStr.Substring(0, scriptIndex);
        }

        IDictionary dic = null;
        try
        {
            JsonReader reader = new JsonReader(jsonStr);
            JsonData data = JsonMapper.ToObject(reader);
            dic = data;
        }
        catch (Exception)
        {
            MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc2"), string.Empty, null);
            yield break;
        }

        // A missing errno or any value other than "0" is a failure; errmsg, when present, is
        // appended to the message.
        if (dic == null || !dic.Contains("errno") || dic["errno"].ToString() != "0")
        {
            if (dic != null && dic.Contains("errmsg"))
            {
                MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc3") + dic["errmsg"] + "!", string.Empty, null);
            }
            else
            {
                MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc2"), string.Empty, null);
            }
            yield break;
        }

        if (dic.Contains("data"))
        {
            // Input is cleared as soon as a data block arrives, even if its type is unknown.
            activityCode.value = string.Empty;
            IDictionary bonus = dic["data"] as IDictionary;
            if (bonus.Contains("type"))
            {
                int type = Convert.ToInt32(bonus["type"].ToString());
                if (type == 1)
                {
                    // Type 1 applies only when Factory.IsLimit(0) returns true; otherwise desc8 is
                    // shown and nothing changes.
                    if (!Factory.IsLimit(0))
                    {
                        MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc8"), string.Empty, null);
                    }
                    else
                    {
                        Factory.ActivityLimit(0);
                        Factory.Save();
                        MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc4"), string.Empty, null);
                    }
                    yield break;
                }

                if (type == 2)
                {
                    // ActivateAddCoin receives the code and the num amount; when it returns false,
                    // desc6 is shown instead.
                    if (Factory.ActivateAddCoin(code, Convert.ToInt32(bonus["num"].ToString())))
                    {
                        MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc5") + bonus["memo"].ToString() + "!", string.Empty, null);
                        yield break;
                    }
                    MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc6"), string.Empty, null);
                    yield break;
                }
            }
        }

        // Reached when data or type is missing, or type is neither 1 nor 2.
        MessageBox.Show(string.Empty, "提示", TxtReader.LocalString("activityCodeBox_prompt_desc7"), string.Empty, null);
    }
}
