/*
 * Defines the diamond shop's data and its manager. ShopConfigure entries, set in the inspector,
 * give each goods ID a type, count and diamond price, and GetShop applies a purchase through
 * GlobalManager. ShopGoodsView entries map a type to a display name and icon. RMBShopManager
 * registers itself as DefaultCenter in Awake, and in Start it lays out the configured goods in
 * rows of three under both the normal and the beginner parent. It switches between the two shops
 * using a PlayerPrefs flag stored under an encrypted key, which is set when the beginner-gift
 * purchase notification arrives.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Display data chosen by type: GetShopGoodsViewConfigure returns the first entry whose GoodsType
/// matches.
/// </summary>
[System.Serializable]
public class ShopGoodsView
{
    [SerializeField]
    public string GoodsName;

    [SerializeField]
    public ShopGoodsType GoodsType;

    [SerializeField]
    public Sprite GoodsIcon;
}

/// <summary>
/// One sellable entry; GetShopConfigure finds it by ShopGoodsID and returns the first match.
/// </summary>
[System.Serializable]
public class ShopConfigure
{
    [SerializeField]
    public string ShopGoodsID;

    [SerializeField]
    public ShopGoodsType GoodsType;

    [SerializeField]
    public int Count;

    [SerializeField]
    public int DiamondPrice;

    /// <summary>
    /// Grants Count units of the goods and returns the message shown to the player. A type outside
    /// the five handled here grants nothing and returns an empty string.
    /// </summary>
    public string GetShop()
    {
        if (GoodsType == ShopGoodsType.Attack)
        {
            GlobalManager.DefaultCenter.ChangeAttack(Count);
            return "获得攻击力 X" + Count;
        }
        else if (GoodsType == ShopGoodsType.Defense)
        {
            GlobalManager.DefaultCenter.ChangeDefense(Count);
            return "获得防御力 X" + Count;
        }
        else if (GoodsType == ShopGoodsType.YellowKey)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyYellow, Count);
            return "获得黄钥匙 X" + Count;
        }
        else if (GoodsType == ShopGoodsType.BlueKey)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyBlue, Count);
            return "获得蓝钥匙 X" + Count;
        }
        else if (GoodsType == ShopGoodsType.RedKey)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyRed, Count);
            return "获得红钥匙 X" + Count;
        }

        return string.Empty;
    }
}

public class RMBShopManager : MonoBehaviour
{
    public GameObject PerLineGoodsPrefabs;
    public Transform LineGoodsParent;

    public Transform LineBeginnerGoodsParent;

    public List<ShopGoodsView> ListShopViewConfigure = new List<ShopGoodsView>();
    public List<ShopConfigure> ListShopConfigure = new List<ShopConfigure>();

    public GameObject RMBGO; 
    public GameObject NormalShop;
    public GameObject BeginnerShop;

    /// <summary>
    /// This is assigned in Awake, so DefaultCenter is null until Awake has run, and the last
    /// instance to wake replaces any earlier one. ShopCell.InitShopCell reads it while InitShop
    /// runs.
    /// </summary>
    private static RMBShopManager instance = null;
    public static RMBShopManager DefaultCenter
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        // The currency store is hidden each time the shop opens; OPenRMB shows it again.
        RMBGO.SetActive(false);

        bool normalshop = true;

        // The beginner shop shows until the beginner gift was bought.
        if (!IsBeginnerGiftPromotion()){
            normalshop = false;
        }

        if (NormalShop) { 
            NormalShop.SetActive(normalshop);
        }

        if (BeginnerShop) {
            BeginnerShop.SetActive(!normalshop);
        }
    }

    // Use this for initialization
    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(UIBeginnerGift.PurchaseBeginnerGift, PurchaseBeginnerGiftCallback);

        // The same goods list is built twice, once per parent, so every goods ID gets a cell in
        // both shops.
        InitShop(LineGoodsParent);
        InitShop(LineBeginnerGoodsParent);
    }

    private void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(UIBeginnerGift.PurchaseBeginnerGift, PurchaseBeginnerGiftCallback);
    }

    /// <summary>
    /// A new PerLineShop row starts at indices 0, 3, 6 and so on, and the entries in between reuse
    /// that row. For example, 7 entries give rows holding items 0–2, 3–5 and 6 alone.
    /// </summary>
    void InitShop(Transform parent)
    {
        PerLineShop perLineShop = null;

        for (int i = 0; i<ListShopConfigure.Count;i++)
        {
            ShopConfigure configure = ListShopConfigure[i];
            if (i % 3 == 0)
            {
                GameObject go = Instantiate(PerLineGoodsPrefabs);
                go.transform.SetParent(parent);
                go.transform.localScale = Vector3.one;

                go.SetActive(true);

                perLineShop = go.GetComponent<PerLineShop>();
                
            }

                perLineShop.AddGoods(configure.ShopGoodsID);
            
        }
    }

    /// <summary>
    /// Saves the flag and switches to the normal shop at once, without waiting for the next
    /// OnEnable.
    /// </summary>
    void PurchaseBeginnerGiftCallback(JalvaTia.Notification data)
    {
        // The key is the flag name encrypted with GlobalManager's key. IsBeginnerGiftPromotion
        // derives it the same way, so both must use the same inputs for the flag to be found.
        string key = Common.Cryptography.CypherHelper.Encrypt(UIBeginnerGift.BeginnerGiftPromotion, GlobalManager.GetDataEncryptKey());
        PlayerPrefs.SetInt(key, 1);

        bool normalshop = true;

        if (NormalShop)
        {
            NormalShop.SetActive(normalshop);
        }

        if (BeginnerShop)
        {
            BeginnerShop.SetActive(!normalshop);
        }
    }

    bool IsBeginnerGiftPromotion()
    {
        string key = Common.Cryptography.CypherHelper.Encrypt(UIBeginnerGift.BeginnerGiftPromotion, GlobalManager.GetDataEncryptKey());
        // A key that was never written returns the default 0, so this is false and the beginner
        // shop shows.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// Linear search that returns null when no view has the type.
    /// </summary>
    public ShopGoodsView GetShopGoodsViewConfigure(ShopGoodsType GoodsType)
    {
        foreach (ShopGoodsView view in ListShopViewConfigure)
        {
            if (view.GoodsType == GoodsType)
            {
                return view;
            }
        }

        return null;
    }

    public ShopConfigure GetShopConfigure(string ShopGoodsID)
    {
        foreach (ShopConfigure configure in ListShopConfigure)
        {
            if (configure.ShopGoodsID == ShopGoodsID)
            {
                return configure;
            }
        }

        return null;
    }

    public void OPenRMB()
    {
        RMBGO.SetActive(true);
    }

    CallBackFunction _SuccessCallBack;
    public void BuyShop(string productID, CallBackFunction successCallBack, CallBackContextFunction failedCallBack)
    {
        _SuccessCallBack = successCallBack;
    }
}
