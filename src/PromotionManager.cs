/*
 * Fetches a sales promotion from a server at Start, validates it, downloads its images and then
 * announces it through a notification event. LoadServerData builds the request from the channel
 * name in the ChargeConfig resource. IESendGet cleans up the reply and parses it. initPromotion
 * checks the status code, the signature, whether the campaign was already bought and whether it
 * has ended, then queues the icon and title image URLs. Each finished download decrements
 * DownloadTotal, and at zero PromotionReady is dispatched with the data stored under the "data"
 * key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class PromotionManager : MonoBehaviour
{
    /// <summary>
    /// Null until a reply parses. DownloadCallback reads it again when it sends the ready event.
    /// </summary>
    private PromotionServerData promotionServerData;
    private Dictionary<string, Sprite> ServerImageDic = new Dictionary<string, Sprite>();
    private Dictionary<string, string> DownloadUrlDic = new Dictionary<string, string>();
    /// <summary>
    /// Number of image downloads still pending. It is set from DownloadUrlDic.Count before any
    /// download starts.
    /// </summary>
    private int DownloadTotal = 0;

    /// <summary>
    /// Event names dispatched through the notification center; listeners subscribe with these
    /// strings.
    /// </summary>
    public static string PromotionReady = "PromotionReady";
    public static string PromotionBuy = "PromotionBuy";

    public string ServerUrl = "http://src.example:8080/activity?";
    private string MD5_KEY = "YOUR_MD5_KEY";

    private static PromotionManager instance = null;
    public static PromotionManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        LoadServerData();
    }

    /// <summary>
    /// Returns null for a name not yet downloaded. The keys used are "icon" and "uititle".
    /// </summary>
    public Sprite GetSprite(string name)
    {
        Sprite result = null;
        ServerImageDic.TryGetValue(name, out result);
        return result;
    }

    void LoadServerData()
    {
        string configName = "ChargeConfig";
        // Fallback channel name, used when the ChargeConfig resource is absent.
        string channelName = "渠道000";
        TextAsset asset = Resources.Load<TextAsset>(configName);
        if (asset)
        {
            ChannelConfig channelConfig = JsonUtility.FromJson<ChannelConfig>(asset.text);
            channelName = channelConfig.ChannelName;
        }

        string gameName = "common";
        string platform = "android";
        string sign = IAPMD5.GetMD5Hash(gameName + channelName + platform + MD5_KEY);

        string url = ServerUrl + "name=" + gameName + "&platform=" + platform + "&channel=" + channelName;

        StartCoroutine(IESendGet(url));
    }

    IEnumerator IESendGet(string url)
    {
        WWW getData = new WWW(url);
        yield return getData;
        if (getData.error != null)
        {
            getData.Dispose();
            yield break;
        }

        // The data object is expected as a quoted, escaped string. Dropping the backslashes and
        // the quotes around the braces turns it into a nested object that JsonUtility can read.
        // For example, {"code":0,"data":"{\"version\":1}"} becomes
        // {"code":0,"data":{"version":1}}. Any backslash inside a value is dropped as well.
        string content = Regex.Replace(getData.text, @"[\r\n\t]", string.Empty);
        getData.Dispose();
        content = content.Replace("\\", string.Empty);
        string search1 = "\"{";
        content = content.Replace(search1, "{");
        search1 = "}";
        string search = "}\"";
        content = content.Replace(search, "}");

        try
        {
            promotionServerData = JsonUtility.FromJson<PromotionServerData>(content);

            initPromotion();
        }
        catch(System.Exception e)
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            JalvaTia.Log.E(st.GetFrame(0).ToString() + e.Message);
        }
    }

    public void PurchasedPromotion()
    {
    }

    void initPromotion()
    {
        if (promotionServerData == null)
            return;

        if (promotionServerData.code != 0)
            return;

        // The expected signature is the MD5 of servertime in decimal, followed by MD5_KEY. On a
        // mismatch the promotion is dropped without notice.
        string md5 = promotionServerData.data.servertime.ToString();
        string sign = IAPMD5.GetMD5Hash(md5 + MD5_KEY);
        if(sign != promotionServerData.data.sign)
        {
            return;
        }

        // Skips campaigns that SavePurchasedPromotion has recorded.
        if (IsPurchasedPromotion(promotionServerData.data.salescampaign))
            return;

        // The promotion counts as ended only when servertime is past endtime; equal values still
        // count as active.
        if(promotionServerData.data.servertime - promotionServerData.data.endtime > 0)
        {
            return;
        }

        AddUrlToDic("icon", promotionServerData.data.icon);
        AddUrlToDic("uititle", promotionServerData.data.uititle);

        DownloadTotal = DownloadUrlDic.Count;
        LoadNetImage();
    }

    /// <summary>
    /// The flag is stored under the campaign name encrypted with the game's data key, so the
    /// PlayerPrefs key is not the plain campaign name.
    /// </summary>
    bool IsPurchasedPromotion(string campaignname)
    {
        string enStr = Common.Cryptography.CypherHelper.Encrypt(campaignname, GlobalManager.GetDataEncryptKey());
        if (PlayerPrefs.GetInt(enStr, 0) == 1)
        {
            return true;
        }

        return false;
    }

    public void SavePurchasedPromotion(string campaignname)
    {
        string enStr = Common.Cryptography.CypherHelper.Encrypt(campaignname, GlobalManager.GetDataEncryptKey());
        PlayerPrefs.SetInt(enStr, 1);
    }

    void LoadNetImage()
    {
        List<string> keyList = new List<string>(DownloadUrlDic.Keys);
        for (int i = 0, count = keyList.Count; i < count; i++)
        {
            string name = keyList[i];
            string url = DownloadUrlDic[name];
            StartCoroutine(IEDownloadImageByUrl(name, url));
        }
    }

    void AddUrlToDic(string name, string url)
    {
        string resultUrl = null;
        if (!DownloadUrlDic.TryGetValue(name, out resultUrl))
        {
            DownloadUrlDic.Add(name, url);
        }
    }

    void AddSpriteToDic(string name, Sprite sprite)
    {
        Sprite result = null;
        if (!ServerImageDic.TryGetValue(name, out result))
        {
            ServerImageDic.Add(name, sprite);
        }

        DownloadCallback();
    }

    /// <summary>
    /// A failed download returns without calling this method. In that case the counter never
    /// reaches zero and PromotionReady is never sent.
    /// </summary>
    void DownloadCallback()
    {
        DownloadTotal--;
        if (DownloadTotal <= 0)
        {
            Hashtable ht = new Hashtable();
            ht.Add("data", promotionServerData.data);
            JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(PromotionReady, ht);           
        }
    }

    IEnumerator IEDownloadImageByUrl(string name, string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            www.Dispose();
            yield break;
        }

        if (!www.isDone)
        {
            www.Dispose();
            www = null;
            yield break;
        }

        Texture2D tex = www.texture;
        // Covers the whole texture, with the pivot at the bottom-left corner.
        Sprite imageSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
        AddSpriteToDic(name, imageSprite);

        www.Dispose();
        www = null;
        Debug.Log("IEDownloadImageByUrl completed");
    }
}
