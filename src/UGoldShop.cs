/*
 * Gold shop window that copies the RMB balance into two labels, refreshing on enable and on each
 * MsgRMB notification. Its buy handlers grant one yellow, blue or red key, or 100 money, through
 * GlobalManager.
 */
using UnityEngine;
using TMPro;

public class UGoldShop : MonoBehaviour
{
    public TextMeshProUGUI TextRMB;
    public TextMeshProUGUI TextBeginnerRMB;

    // Use this for initialization
    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgRMB, doEvent_Reflash);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgRMB, doEvent_Reflash);
    }

    void OnEnable()
    {
        doEvent_Reflash(null);
    }

    void doEvent_Reflash(JalvaTia.Notification notificationData)
    {
        TextRMB.text = GlobalManager.DefaultCenter.GetRMB().ToString();
        // The beginner label copies the main label's text instead of reading the balance again, so
        // both labels always match.
        TextBeginnerRMB.text = TextRMB.text;
    }

    public void onClickClosed()
    {
        this.gameObject.SetActive(false);
    }

    public void BuyYellow()
    {
        GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyYellow, 1); 
    }

    public void BuyBlue()
    {
        GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyBlue, 1);
    }

    public void BuyRed()
    {
        GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyRed, 1);

    }

    public void BuyCoid()
    {
        GlobalManager.DefaultCenter.ChangeMoney(100);
    }
}
