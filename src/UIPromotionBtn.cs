/*
 * Shows the promotion entry button, which can take a new sprite at native size and pulses in scale
 * while visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
public class UIPromotionBtn : MonoBehaviour
{
    public Button BtnPromotion;

    void Start()
    {
    }

    public void SetBtnImage(Sprite sprite)
    {
        // A missing button or sprite leaves the image unchanged.
        if (!BtnPromotion || !sprite)
        {
            return;
        }

        Image img = BtnPromotion.gameObject.GetComponent<Image>();
        img.sprite = sprite;
        Vector2 v = new Vector2();
        v.x = sprite.rect.width;
        v.y = sprite.rect.height;
        RectTransform RTF = BtnPromotion.gameObject.GetComponent<RectTransform>();
        RTF.sizeDelta = v;
    }

    public void SetVisible(bool visible)
    {
        //如果开启，就要对"促销F"的按钮进行动画效果
        SetAnimation(visible);
        // The tween is set up before activation, and killed before deactivation.
        gameObject.SetActive(visible);
    }

    public void SetAnimation(bool animate)
    {
        if (animate)
        {
            transform.localScale = Vector3.one;
            Sequence s = DOTween.Sequence();
            // Each loop shrinks to 0.85 in 0.8 s, grows back in 0.8 s, then holds at 1.0 for 0.45
            // s, since tweening to the same scale works as a pause. That gives 2.05 s per cycle.
            Tweener t0 = transform.DOScale(0.85f, 0.8f).SetEase(Ease.Linear);
            Tweener t1 = transform.DOScale(1f, 0.8f).SetEase(Ease.Linear);
            Tweener t2 = transform.DOScale(1f, 0.45f).SetEase(Ease.Linear);

            s.Append(t0);
            s.Append(t1);
            s.Append(t2);
            s.SetLoops(-1);
            s.SetTarget(transform);
        }
        else
        {
            transform.DOKill(false);
            // Scale is reset after the kill so a pulse stopped midway doesn't leave the button
            // shrunk.
            transform.localScale = Vector3.one;
        }
    }
}
