/*
 * Builds the promotion popup. InitPromotion writes prices, maps each package name to a
 * PromotionType, and places up to columns × rows pre-made product cells using CalculatePosition.
 * SetVisible plays a pop-in scale tween and refreshes the coin total when shown, and kills the
 * tween when hidden. OpenPromotion takes the PromotionData from a notification's "data" key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using JalvaTia;
using System;
using DG.Tweening;

public class UIPromotion : MonoBehaviour
{

    public GameObject UIRoot;

    //原价
    public TextMeshProUGUI OriginalPrice;

    //现价
    public TextMeshProUGUI SalePrice;

    //当前金币总数
    public TextMeshProUGUI CoinsTotal;

    // 商品组包预制列表，这里需要注意按照Coin-最大组
    [Tooltip("商品预制列表")]
    public List<PromotionProduct> ListPromotionProduct = new List<PromotionProduct>();

    //促销UI标题
    public Image UITitile;

    // 证明商品列表在预制中的位置
    [Space]
    [Tooltip("商品的起始坐标")]
    public Vector2 ProductBegin = new Vector2(-170, 27);
    [Tooltip("商品的宽度")]
    public int ProductWidth = 170;
    [Tooltip("商品的行距")]
    public int ProductSpace = 228;
    [Tooltip("商品的列数")]
    public int ProductTotalCol = 3;
    [Tooltip("商品的行数")]
    public int ProductTotalRow = 2;


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OpenPromotion(Notification data)
    {
        Hashtable ht = data.data;
        PromotionData promotionData = (PromotionData)ht["data"];
        InitPromotion(promotionData);
    }

    public void InitPromotion(PromotionData data)
    {
        List<PromotionPackage> packages = data.package;

        UpdatePrice(data.originalprice, data.nowprice);

        int count = packages.Count;
        // Extra packages beyond the grid size are ignored; with defaults at most 6 are shown.
        if (count >= ProductTotalCol * ProductTotalRow)
        {
            count = ProductTotalCol * ProductTotalRow;
        }

        List<String> productType = new List<String>();
        // 从Coin开始遍历到PurchasePozion6
        for (PromotionType type = PromotionType.Coin; type <= PromotionType.PurchasePozion6; type++)
        {
            productType.Add(type.ToString());
        }

        // 关键方法，根据商品数量和行列数计算商品的排位位置
        List<Vector2> ListPosition = new List<Vector2>();
        // Only the first count packages and cells are used, each taking the position at the same
        // index.
        CalculatePosition(ref ListPosition, count);

        for (int i = 0; i < count; i++)
        {
            PromotionPackage package = packages[i];
            PromotionType PType = GetPromotionType(package.name, productType);
            PromotionProduct productItem = ListPromotionProduct[i];
            productItem.gameObject.SetActive(true);
            productItem.InitProduct(PType, package.count);
            RectTransform RTF = productItem.gameObject.GetComponent<RectTransform>();
            RTF.anchoredPosition = ListPosition[i];
        }
    }

    public void SetVisible(bool visible)
    {
        if (visible)
        {
            // Scales from zero to 1.1 in 0.2 s, then settles to 1.0 in 0.1 s; the sequence doesn't
            // loop.
            UIRoot.transform.localScale = Vector3.zero;
            Sequence s = DOTween.Sequence();
            Tweener t0 = UIRoot.transform.DOScale(1.1f, 0.2f).SetEase(Ease.Linear);
            Tweener t1 = UIRoot.transform.DOScale(1.0f, 0.1f).SetEase(Ease.Linear);

            s.Append(t0);
            s.Append(t1);
            s.SetTarget(UIRoot.transform);

            // Coin total is refreshed on every show, not only at init.
            int money = GlobalManager.DefaultCenter.GetMoney();
            if (CoinsTotal) {
                CoinsTotal.text = money.ToString();
            }
        }
        else
        {
            // Kill 动画
            UIRoot.transform.DOKill(false);
        }

        gameObject.SetActive(visible);
    }

    public void SetUITitle(Sprite sprite)
    {
        // A missing image or sprite leaves the title unchanged.
        if (!UITitile || !sprite)
        {
            return;
        }

        UITitile.sprite = sprite;
        Vector2 v = new Vector2();
        v.x = sprite.rect.width;
        v.y = sprite.rect.height;
        RectTransform RTF = UITitile.gameObject.GetComponent<RectTransform>();
        RTF.sizeDelta = v;
    }

    private void UpdatePrice(double origin, double sale)
    {
        // "F0" prints no decimals, rounding the value; for example 4.99 becomes "5".
        OriginalPrice.text = origin.ToString("F0");
        SalePrice.text = sale.ToString("F0");
    }

    /// <summary>
    /// Searches from the last name back, so when a package name is contained in several type names
    /// the later enum wins. No match returns Coin. The offset relies on the values from Coin up
    /// being consecutive.
    /// </summary>
    private PromotionType GetPromotionType(string name, List<String> ListProductTypeName)
    {
        PromotionType type = PromotionType.Coin;
        for (int index = ListProductTypeName.Count - 1; index >= 0; index--)
        {
            string typeName = ListProductTypeName[index];
            if (typeName.Contains(name))
            {
                type = type + index;
                break;
            }
        }

        return type;
    }

    // 商品列表位置算法-将商品排成多行，保证同一行有多少个商品
    private void CalculatePosition(ref List<Vector2> ListPosition, int count)
    {
        ListPosition.Clear();

        // Two rows for more than one item, one row otherwise.
        int rowCount = 1;
        if (count > 1)
        {
            rowCount = 2;
        }
        int perRow = count / rowCount;

        for (int row = 0; row < rowCount; row++)
        {
            // The first row takes the odd item. Example with 5: perRow 2, row 0 gets 3 and row 1
            // gets 2.
            int col = perRow + (count % rowCount) * (1 - (row & 1));

            // Row 0 sits lowest. With defaults and 2 rows: row 0 at y = 27 − 228 = −201, row 1 at
            // y = 27.
            float y = ProductBegin.y - (ProductTotalRow - 1 - row) * ProductSpace;
            float begin = ProductBegin.x;
            // Centres a short row. With defaults a 2-item row starts at −170 + 0.5 × 170 = −85,
            // giving x = −85 and 85; a single item lands at x = 0.
            begin = begin + (ProductTotalCol - col) * 0.5f * ProductWidth;
            for (int i = 0; i < col; i++)
            {
                float x = begin + ProductWidth * i;
                ListPosition.Add(new Vector2(x, y));
            }
        }
    }
}
