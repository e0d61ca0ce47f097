/*
 * Loads a server ad configuration on wake. If its activity_ad flag is not "0", it wires
 * click-through links and downloads up to four banner images. LoadAd fetches the config text, and
 * RequestAd parses it and starts one DownAd coroutine per image key. The keys map to textures:
 * down_ad to texture, top_l_ad to ad1, top_r_ad to ad2, and boutique_ad to ad3. Images arrive as
 * asset bundles whose main asset becomes the texture.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 广告显示，广告内容由服务器配置
/// </summary>
public class Ad : MonoBehaviour
{
    const string URL = "http://ads.studio.example/yugong/ad.php";
    public bool activityAd;
    public UITexture texture;
    public UITexture ad1;
    public UITexture ad2;
    string url1;
    string url2;
    public UITexture ad3;
    string url3;
    string openUrl = string.Empty;

    void Awake()
    {
        // Stays false unless the config enables ads, so a failed config download leaves ads off.
        activityAd = false;
        StartCoroutine(LoadAd());
    }

    IEnumerator LoadAd()
    {
        WWW www = ResourceM.Download(URL);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("广告配置下载失败:" + www.error);
            yield break;
        }
        RequestAd(www.text);
    }

    IEnumerator DownAd(string url, UITexture texture)
    {
        Debug.Log("开始下载广告:" + url);
        WWW www = ResourceM.Download(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error) && texture != null)
        {
            // Unload(false) frees the bundle data but keeps the loaded texture in use.
            texture.mainTexture = www.assetBundle.mainAsset as Texture;
            www.assetBundle.Unload(false);
            texture.MakePixelPerfect();

            // Only ad3 resizes its collider to the image height, centred half that height below
            // its origin, e.g. height 200 gives centre y -100.
            if (texture == ad3)
            {
                BoxCollider box = texture.GetComponent<BoxCollider>();
                Vector3 size = box.size;
                Vector3 center = box.center;
                box.size = new Vector3(size.x, texture.height, size.z);
                box.center = new Vector3(center.x, -texture.height / 2, center.z);
            }
        }
        www.Dispose();
    }

    void RequestAd(string content)
    {
        JsonReader reader = new JsonReader(content.Trim());
        JsonData data = JsonMapper.ToObject(reader);
        IDictionary config = data;

        if (config.Contains("activity_ad"))
        {
            // Any value except "0" enables ads; without the key the flag stays false.
            activityAd = config["activity_ad"].ToString() != "0";
        }

        if (!activityAd)
        {
            Debug.Log("服务器配置不需要显示广告");
            return;
        }

        if (config.Contains("down_ad_url"))
        {
            openUrl = config["down_ad_url"].ToString();
            // The handler reads the field at click time, so it opens whatever URL was stored last.
            texture.GetComponent<Button>().eClick += delegate (GameObject target) { Application.OpenURL(openUrl); };
        }
        if (config.Contains("top_l_ad_url"))
        {
            url1 = config["top_l_ad_url"].ToString();
            ad1.GetComponent<Button>().eClick += delegate (GameObject target) { Application.OpenURL(url1); };
        }
        if (config.Contains("top_r_ad_url"))
        {
            url2 = config["top_r_ad_url"].ToString();
            ad2.GetComponent<Button>().eClick += delegate (GameObject target) { Application.OpenURL(url2); };
        }
        if (config.Contains("boutique_ad_url"))
        {
            url3 = config["boutique_ad_url"].ToString();
            ad3.GetComponent<Button>().eClick += delegate (GameObject target) { Application.OpenURL(url3); };
        }

        if (config.Contains("down_ad"))
        {
            StartCoroutine(DownAd(config["down_ad"].ToString(), texture));
        }
        if (config.Contains("top_l_ad"))
        {
            StartCoroutine(DownAd(config["top_l_ad"].ToString(), ad1));
        }
        if (config.Contains("top_r_ad"))
        {
            StartCoroutine(DownAd(config["top_r_ad"].ToString(), ad2));
        }
        if (config.Contains("boutique_ad"))
        {
            StartCoroutine(DownAd(config["boutique_ad"].ToString(), ad3));
        }
    }

    public static string Platform
    {
        get
        {
            return "android";
        }
    }

    public static string Channel
    {
        get
        {
            return "examplestudio";
        }
    }
}
