// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain state, and buttons that call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A listener set in the scene: a target and a public method name, copied (and remapped) by Instantiate.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument, boolArgument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>Host side: wires a call as the scene's inspector would.</summary>
        public void AddPersistentListener(Object target, string methodName) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, bool argument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, boolArgument = argument });
        public void Invoke()
        {
            foreach (var p in persistentCalls.ToArray())
                if (!p.target) continue;
                else if (p.hasArgument) p.target.GetType().GetMethod(p.methodName, new[] { typeof(bool) }).Invoke(p.target, new object[] { p.boolArgument });
                else Engine.Call(p.target, p.methodName);
            foreach (var l in (listeners ??= new List<UnityAction>()).ToArray()) l();
        }
    }

    /// <summary>
    /// This generic event has no RemoveListener and no persistent calls, unlike Unity's
    /// UnityEvent&lt;T0&gt;.
    /// </summary>
    [Serializable]
    public class UnityEvent<T>
    {
        [NonSerialized] List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => (listeners ??= new List<Action<T>>()).Add(call);
        public void RemoveAllListeners() => listeners?.Clear();
        public void Invoke(T arg) { foreach (var l in (listeners ??= new List<Action<T>>()).ToArray()) l(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        public bool preserveAspect;
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>Host side: a click, as the event system delivers it to an active, interactable button.</summary>
        public void Click() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        /// <summary>
        /// Text is a plain field here, so assigning it raises no onValueChanged, unlike Unity,
        /// whose text setter raises it.
        /// </summary>
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerPress;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
