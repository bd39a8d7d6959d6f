/*
 * Shows broadcast text messages. It listens for MsgMessage from Start until OnDestroy and reads
 * the string under the "message" key. It then shows the panel and hides it again after ShowTime
 * seconds.
 */
using System.Collections;
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class  Message : MonoBehaviour {

	public float ShowTime;
    public TextMeshProUGUI TextMessage;
    Coroutine hideTimer;
    
    void Start () {
		NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgMessage, doEventShowMessage);
		// The listener stays registered while the object is inactive, so hiding here doesn't block
		// later messages.
		this.gameObject.SetActive(false);

    }

    void OnDestroy()
    {
		NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgMessage, doEventShowMessage);
    }

	void doEventShowMessage(Notification notification)
	{
		Hashtable data = notification.data;
		// The payload must hold a string under "message", or the cast fails.
		string context = (string)data["message"];
		Debug.Log("context:" + context);
		TextMessage.text = context;
		// Activation has to come before StartCoroutine, since coroutines can't start on an
		// inactive object.
		gameObject.SetActive(true);
		// A new message restarts the timer, so each one stays its full ShowTime.
		if (hideTimer != null) StopCoroutine(hideTimer);
		hideTimer = StartCoroutine(ShowMessage());
	}


    IEnumerator ShowMessage()
	{
		yield return new WaitForSeconds(ShowTime);
		gameObject.SetActive(false);
	}
}
