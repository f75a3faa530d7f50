// The project's message boxes: IUIBox (a queued UI_YesnoBase), its click listener, callback and styles.
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void MessageBoxCallback(bool bFlag, object args);

public enum BoxStyle
{
    YESNO,
    FLYWORD
}

public class IUIBox : UI_YesnoBase
{
    public MessageBoxCallback MsgCallback;
    public object Args;

    /// <summary>
    /// Child[name] throws if the name was not installed; assigning onClick replaces any handler set
    /// earlier on that object.
    /// </summary>
    public void RegisterClickEvent(string name, IUIEventTriggerListener.VoidDelegate cb)
    {
        IUIEventTriggerListener.Get(Child[name]).onClick = cb;
    }

    public virtual void SetText(string text)
    {
        SetText(Txt_content, text);
    }

    /// <summary>
    /// Opts into queued showing; the IUIWidget base returns false.
    /// </summary>
    public override bool IsShowByQueue()
    {
        return true;
    }
}

public class IUIEventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go, BaseEventData eventData);

    public VoidDelegate onClick;

    public static IUIEventTriggerListener Get(GameObject go)
    {
        IUIEventTriggerListener listener = go.GetComponent<IUIEventTriggerListener>();
        // Reuses an existing listener, so repeated Get calls on one object share it and
        // RegisterClickEvent overwrites instead of stacking handlers.
        return listener != null ? listener : go.AddComponent<IUIEventTriggerListener>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click with no handler set does nothing.
        if (onClick != null)
        {
            onClick(gameObject, eventData);
        }
    }
}
