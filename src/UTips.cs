using UnityEngine;
using TMPro;

/// <summary>
/// Confirmation dialog: ShowTips shows the question, OK runs the callback, both buttons close it.
/// It starts active so that Awake sets DefaultCenter, and hides itself in Start.
/// </summary>
public class UTips : MonoBehaviour
{
    public TextMeshProUGUI TextTips;

    private CallBackFunction _callBackFunction;

    private static UTips instance;
    public static UTips DefaultCenter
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
        gameObject.SetActive(false);
    }

    public void ShowTips(string tips, CallBackFunction callBackFunction)
    {
        TextTips.text = tips;
        _callBackFunction = callBackFunction;
        gameObject.SetActive(true);
    }

    public void onClickOK()
    {
        CallBackFunction callBackFunction = _callBackFunction;
        onClickCancel();
        if (callBackFunction != null)
            callBackFunction();
    }

    public void onClickCancel()
    {
        _callBackFunction = null;
        gameObject.SetActive(false);
    }
}
