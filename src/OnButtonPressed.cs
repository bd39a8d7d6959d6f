/*
 * Sends MsgMoveHero with this button's direction on every frame while the pointer holds it down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using JalvaTia;

public class OnButtonPressed : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public MoveDirecion Direcion;
  
    bool isDown = false;
    float lastIsDownTime = 0;
    public float delay = 0.05f;
    private Hashtable hashtable = new Hashtable();
    // Use this for initialization
    void Start()
    {
        // The enum is boxed into the table once, so later changes to Direcion don't reach the
        // payload.
        hashtable.Add("MoveDirecion", Direcion);
    }

    // Update is called once per frame
    void Update()
    {
        if (isDown)
        {
            NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMoveHero, hashtable);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        lastIsDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the button also counts as release, so dragging off stops movement.
        isDown = false;
    }


}
