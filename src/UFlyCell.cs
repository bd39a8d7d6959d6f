/*
 * One floor button in the fly panel. SetCell stores the floor number and labels the button,
 * SetWork sets whether it can be clicked and swaps between the reachable and unreachable sprites,
 * and StayIn marks the current floor. A click travels to the stored floor through IGameManager and
 * posts MsgClosedFlyPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UFlyCell : MonoBehaviour
{
    public TextMeshProUGUI TextContext;
    public Button Btn;

    public Sprite NotSprite;
    public Sprite YesSprite;
    public Sprite InSprite;

    private Image BtnImage;

    public int Layer;

    private void Awake()
    {
        // The button's own Image, cached in Awake so that SetWork and StayIn can swap its sprite.
        BtnImage = this.GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SetCell(int index)
    {
        Layer = index;
        TextContext.text = index.ToString();
    }

    public void SetWork(bool flag) {

        Btn.interactable = flag;

        if (flag)
        {
            BtnImage.sprite = YesSprite;
        }
        else {
            BtnImage.sprite = NotSprite;
        }
    }

    public void StayIn() { 
        BtnImage.sprite = InSprite;
    }

    public void OnClickGoLayer()
    {
        Debug.Log("OnClickGoLayer " + Layer);
        IGameManager.DefaultCenter.goMap(Layer, false);
        JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgClosedFlyPanel, null);
    }
}
