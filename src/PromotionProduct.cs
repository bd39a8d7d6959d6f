/*
 * Displays one promotion item: an icon chosen by the item's type and a count label, with the icon
 * sized to its sprite.
 */
using System.Collections.Generic;
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//商品单元格

public class PromotionProduct : MonoBehaviour
{
    [Space]
    [Tooltip("商品类型")]
    public PromotionType promotionType;
    [Tooltip("商品Image")]
    public Image ProductView;
    [Tooltip("商品数量")]
    public TextMeshProUGUI ProductCount;
    [Tooltip("商品的纹理贴图")]
    public List<Sprite> ListProductTexture = new List<Sprite>();

    void Start()
    {
    }

    public void InitProduct(PromotionType type, int count)
    {
        promotionType = type;
        // Types with a numeric value below 4 show "+count"; the rest show "X" followed by the
        // count.
        if ((int)type < 4)
        {
            ProductCount.text = "+" + count;
        }
        else
        {
            ProductCount.text = "X" + count;

        }

        updateImage();
    }

    private void updateImage()
    {
        // ListProductTexture is indexed by the enum value, so it needs one sprite per type in enum
        // order.
        Sprite sp = ListProductTexture[(int)promotionType];
        ProductView.sprite = sp;
        RectTransform rtf = ProductView.GetComponent<RectTransform>();
        if (rtf != null)
        {
            Rect r = sp.rect;
            // Matches the image to the sprite's native pixel size.
            rtf.sizeDelta = new Vector2(r.width, r.height);
        }
    }
}
