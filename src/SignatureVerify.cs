/*
 * Runs two Android checks at Start. One compares the hash code of the installed package's first
 * signature with ApkHash. The other asks a version server whether a newer build exists. On a hash
 * mismatch, Update counts down 60 to 89 seconds and then shows DownloadOfficial, whose button
 * opens ApkDownloadUrl. A newer server version shows UpdateNewVersion and replaces ApkUpdateUrl
 * with the server's URL. Both checks use Android Java calls, so they only work in an Android
 * player.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

public class SignatureVerify : MonoBehaviour
{
    private static SignatureVerify instance = null;
    public static SignatureVerify Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject DownloadOfficial;
    public GameObject UpdateNewVersion;

    public string ApkDownloadUrl = "http://src.example/tower.apk";
    public string ApkUpdateUrl = "http://src.example/tower.apk";

    /// <summary>
    /// Compared with the hashCode of the package's first signature; any difference starts the
    /// countdown.
    /// </summary>
    public int ApkHash = 0;

    private bool IsCopyrightProtect = false;
    private float CopyrightCountTime;
    private bool HasNewUpdate = false;
    private float NewVersionPopupTime = 0;

    public bool IsVerifyEnable = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Does all its work before its first yield, so the hash check completes inside the
    /// StartCoroutine call.
    /// </summary>
    IEnumerator IEGetSignatureHashCode()
    {
        int code = GetSignatureHashCode();
        if (code != ApkHash)
        {
            IsCopyrightProtect = true;
            // The int overload of Random.Range excludes its upper bound, so 30 plus a value from
            // 30 to 59 gives 60 to 89 seconds.
            CopyrightCountTime = 30 + Random.Range(30, 60);
        }

        yield return null;
    }

    int GetSignatureHashCode()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packName = currentActivity.Call<string>("getPackageName");
        int GET_SIGNATURES = 64;  // PackageManager.GET_SIGNATURES;
        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packName, GET_SIGNATURES);

        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
        int signHashCode = signatures[0].Call<int>("hashCode");

        return signHashCode;
    }

    void Update()
    {
        if (IsCopyrightProtect)
        {
            CopyrightCountTime -= Time.deltaTime;
            if (CopyrightCountTime <= 0)
            {
                Debug.Log("弹出非正版提示");
                // Held at zero so the branch keeps running every frame and reactivates the object
                // if it is hidden again.
                CopyrightCountTime = 0F;
                if (DownloadOfficial.active == false)
                    DownloadOfficial.SetActive(true);
            }
        }
    }

    void Init()
    {
        StartCoroutine(IEGetSignatureHashCode());

        string configName = "ChargeConfig";
        string channelName = "渠道000";
        TextAsset asset = Resources.Load<TextAsset>(configName);
        if (asset)
        {
            ChannelConfig channelConfig = JsonUtility.FromJson<ChannelConfig>(asset.text);
            channelName = channelConfig.ChannelName;
        }

        // Replaces the prefix, so the fallback name becomes "channel000".
        channelName = GetFormatChannel(channelName);
        string ver = GetVersionName();
        // The server must build the signature the same way: the MD5 of the channel, the version
        // name and the key, concatenated in that order.
        string md5 = channelName + ver + "YOUR_MD5_KEY";
        string sign = IAPMD5.GetMD5Hash(md5);

        string url = "http://mt.example:8080/version?ver=" + ver + "&channel=" + channelName + "&sign=" + sign;
        Debug.Log("SignatureVerify url:" + url);
        StartCoroutine(IESendGet(url));
    }

    string GetFormatChannel(string channel)
    {
        channel = channel.Replace("渠道", "channel");
        return channel;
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

        string content = Regex.Replace(getData.text, @"[\r\n\t]", string.Empty);
        getData.Dispose();

        ServerVerifyContent result = JsonUtility.FromJson<ServerVerifyContent>(content);
        if (result != null)
        {
            string ver = GetVersionName();
            float local;
            // The version name must parse as an invariant-culture float. "1.2.3" fails to parse
            // and never shows the popup. "1.10" parses as 1.1, so a server version of 1.9 counts
            // as newer.
            if (float.TryParse(ver, NumberStyles.Float, CultureInfo.InvariantCulture, out local) && local < result.data.version)
            {
                ApkUpdateUrl = result.data.url;
                UpdateNewVersion.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Reads versionName from PackageManager, passing flags 0. Both the request and the comparison
    /// use it.
    /// </summary>
    public static string GetVersionName()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        string packName = currentActivity.Call<string>("getPackageName");

        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packName, 0);
        string versionName = packageInfo.Get<string>("versionName");

        return versionName;
    }

    public void OnClickDownload()
    {
        Debug.Log("ApkDownloadUrl");
        Application.OpenURL(ApkDownloadUrl);
    }

    public void OnClickUpdate()
    {
        Application.OpenURL(ApkUpdateUrl);
    }
}
