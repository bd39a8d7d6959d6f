/*
 * Single scene component that routes game payment and login calls to a MaxChannelPlugin. Awake
 * creates the plugin and picks the channel config whose charge channel name matches the
 * ChargeConfig resource; Start then initialises the channel with that config's JSON and
 * deactivates the other configs. A purchase first resolves the product to JSON. If the user is not
 * logged in, it logs in first and resumes the stored purchase after the login-success event. The
 * callback setters pass handlers through to the plugin's events.
 */
using MaxChannelSDK;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChannelSDKPlugin : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; with several instances the last one to wake is kept, and it is null
    /// before any wakes.
    /// </summary>
    private static ChannelSDKPlugin instance = null;
    public static ChannelSDKPlugin Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    public List<ChannelConfigBase> ListChannelConfig = new List<ChannelConfigBase>();

    private MaxChannelPlugin channelPlugin;
    void Awake()
    {
        instance = this;
        channelPlugin = new MaxChannelPlugin();
        LoadConfig();
    }
    /// <summary>
    /// The only login-success handler kept; SetLoginSuccessCallback replaces it on each call.
    /// </summary>
    EventHandler<MaxLoginSuccessEventArgs> curLoginSuccess;
    /// <summary>
    /// Set when Pay had to start a login; cleared when the login-success event resumes the
    /// purchase.
    /// </summary>
    bool IsContinuePay = false;

    // Use this for initialization
    void Start()
    {
        InitChannel();
    }
    /// <summary>
    /// JSON of the product waiting for payment; continuePay sends it.
    /// </summary>
    private string CurBuyProduct;
    private IChannelConfig CurChannelConfig;
    private string localChannelConfigPath;

    /// <summary>
    /// Reads ChargeConfig as a TextAsset under Resources. If it is missing, or no entry in
    /// ListChannelConfig has its ChargeChannelName, CurChannelConfig stays null and every
    /// config-dependent call below does nothing.
    /// </summary>
    void LoadConfig()
    {
        localChannelConfigPath = "ChargeConfig";
        TextAsset textAsset = Resources.Load<TextAsset>(localChannelConfigPath);
        if (textAsset)
        {
            ChannelConfig channelConfig = JsonUtility.FromJson<ChannelConfig>(textAsset.text);
            CurChannelConfig = ListChannelConfig.Find(data => data.getchargeChannelName() == channelConfig.ChargeChannelName);
            if (CurChannelConfig != null)
            {
                // The name and id from the resource replace the inspector values before
                // getInitConfig runs in Start.
                CurChannelConfig.updateChannelName(channelConfig.ChannelName);
                CurChannelConfig.updateChargeChannelId(channelConfig.ChargeChannelId);
            }
        }
    }

    void InitChannel()
    {
        if (CurChannelConfig != null)
        {
            Debug.Log("Unity InitChannel:");
            channelPlugin.InitChannel(CurChannelConfig.getInitConfig());

            // Disables every config whose charge channel name differs, leaving only the chosen one
            // active.
            for (int index = ListChannelConfig.Count - 1; index >= 0; index--)
            {
                if (ListChannelConfig[index].getchargeChannelName() != CurChannelConfig.getchargeChannelName())
                {
                    ListChannelConfig[index].gameObject.SetActive(false);
                }
            }
        }
    }

    public string getChannelName()
    {
        if (CurChannelConfig != null)
        {
            return CurChannelConfig.getChannelName();
        }
        return string.Empty;
    }

    public ProductBase getProductById(string productId)
    {
        ProductBase product = null;
        if (CurChannelConfig != null)
        {
            product = CurChannelConfig.getProductById(productId);
        }
        return product;
    }

    public void Login()
    {
        channelPlugin.Login();
    }

    public void Pay(string productId)
    {
        if (CurChannelConfig != null)
        {
            string product = CurChannelConfig.getProductByJson(productId);
            // An empty string means the config has no such product, and no payment starts.
            if (product != string.Empty)
            {
                CurBuyProduct = product;
                if (!IsLogin())
                {
                    // LoginSuccessCallback reads this flag and sends CurBuyProduct after the login
                    // succeeds.
                    IsContinuePay = true;
                    Login();
                }
                else
                {
                    channelPlugin.Pay(product);
                }
            }
        }
    }
    public void Pay(string productId, string productName, string money, string virtualCurrencyAmount)
    {
        string product = CurChannelConfig.getProductByJson(productId, productName, money, virtualCurrencyAmount);
            if (product != string.Empty)
            {
                CurBuyProduct = product;
                if (!IsLogin())
                {
                    IsContinuePay = true;
                    Login();
                }
                else
                {
                    channelPlugin.Pay(product);
                }
            }
        }
    private void continuePay()
    {
        Debug.Log("continuePay");
        channelPlugin.Pay(CurBuyProduct);
    }

    public void SetDebugLevel(DebugLevel level)
    {
        channelPlugin.SetDebugLevel(level);
    }

    public void InitChannel(string json)
    {
        channelPlugin.InitChannel(json);
    }

    public bool IsLogin()
    {
        return channelPlugin.IsLogin();
    }

    public void Logout()
    {
        channelPlugin.Logout();
    }

    public void OnPause()
    {
        channelPlugin.OnPause();
    }

    public void OnResume()
    {
        channelPlugin.OnResume();
    }

    public void OnDestory()
    {
        channelPlugin.OnDestory();
    }

    /// <summary>
    /// Each setter adds the handler to the plugin event when isAdd is true and removes it
    /// otherwise; removal only affects the same delegate that was added.
    /// </summary>
    public void SetChargeRequestCallback(EventHandler<MaxChargeRequestEventArgs> chargeRequest, bool isAdd = true)
    {
        if (isAdd)
        {
            channelPlugin.OnChargeRequest += chargeRequest;
        }
        else
        {
            channelPlugin.OnChargeRequest -= chargeRequest;
        }
    }

    public void SetPaySuccessCallback(EventHandler<MaxPaySuccessEventArgs> paySuccess, bool isAdd = true)
    {
        if (isAdd)
        {
            channelPlugin.OnPaySuccess += paySuccess;
        }
        else
        {
            channelPlugin.OnPaySuccess -= paySuccess;
        }
    }

    public void SetPayFailedCallback(EventHandler<MaxPayFailedEventArgs> payFailed, bool isAdd = true)
    {
        if (isAdd)
        {
            channelPlugin.OnPayFailed += payFailed;
        }
        else
        {
            channelPlugin.OnPayFailed -= payFailed;
        }
    }

    /// <summary>
    /// The plugin event gets the private LoginSuccessCallback rather than the handler itself, so
    /// that a pending payment can resume; the handler is stored even when isAdd is false.
    /// </summary>
    public void SetLoginSuccessCallback(EventHandler<MaxLoginSuccessEventArgs> loginSuccess, bool isAdd = true)
    {
        curLoginSuccess = loginSuccess;
        if (isAdd)
        {
            channelPlugin.OnLoginSuccess += LoginSuccessCallback;
        }
        else
        {
            channelPlugin.OnLoginSuccess -= LoginSuccessCallback;
        }
    }

    public void SetLoginFailedCallback(EventHandler<MaxLoginFailedEventArgs> loginFailed, bool isAdd = true)
    {
        if (isAdd)
        {
            channelPlugin.OnLoginFailed += loginFailed;
        }
        else
        {
            channelPlugin.OnLoginFailed -= loginFailed;
        }
    }

    private void LoginSuccessCallback(object sender, MaxLoginSuccessEventArgs args)
    {
        // A pending purchase resumes only when a handler is registered, since the flag is checked
        // inside this test.
        if (curLoginSuccess != null)
        {
            curLoginSuccess(sender, args);
            if (IsContinuePay)
            {
                IsContinuePay = false;
                // Invoke finds continuePay by name, so renaming that method breaks this; the
                // purchase is sent 1.5 seconds after login succeeds.
                Invoke("continuePay", 1.5f);
            }
        }
    }
}
