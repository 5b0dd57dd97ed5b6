using System;
using System.Collections.Generic;
using UnityEngine;
using HeritableEnum;

/// <summary>
/// A page or dialog of the page manager. PushPage runs Init and then the enter event; closing the
/// page runs the back event and then UnInit before it is destroyed.
/// </summary>
public class BasePage : MonoBehaviour
{
    public HEnum mPageName;
    public Dictionary<UICoreEventTag, UICoreEvent> m_Events = new Dictionary<UICoreEventTag, UICoreEvent>();
    public Action OnEnterEvent;
    public Action OnBackEvent;

    public BasePage() { }

    public virtual void Awake() { }

    public virtual void Start() { }

    public virtual void Update() { }

    public virtual void OnEnable() { }

    public virtual void OnDisable() { }

    public virtual void OnDestroy() { }

    public virtual void Init()
    {
        m_Events.Clear();
    }

    public virtual void UnInit() { }

    public virtual void Refresh() { }

    public virtual void OnSetFront() { }

    public virtual void OnSetBackground() { }

    public virtual void TriggerEnterEvent()
    {
        if (OnEnterEvent != null)
        {
            OnEnterEvent();
        }
    }

    public virtual void TriggerBackEvent()
    {
        if (OnBackEvent != null)
        {
            OnBackEvent();
        }
    }

    /// <summary>
    /// Back closes the page.
    /// </summary>
    public virtual void OnBackClick()
    {
        PagesManager.GetOne().ClosePage(this);
    }

    /// <summary>
    /// The query of an app link that opened this page (PagesManager.JumpToUrl).
    /// </summary>
    public virtual void HandleJumpUrl(Dictionary<string, string> param) { }

    public virtual Loader.LoaderBase getLoader()
    {
        return null;
    }

    public virtual void On(Action<Loader.LoaderBase> onAction)
    {
        onAction(getLoader());
    }

    public virtual void On(Action<GameObject> onAction)
    {
        onAction(gameObject);
    }

    /// <summary>
    /// The loader's reports about the models it holds: placing, picking, gestures.
    /// </summary>
    public virtual bool OnBeginObject(Transform obj, Vector3 pos, AttachType type)
    {
        return true;
    }

    public virtual void OnSelectObject(Transform selectObj, ClickType click) { }

    public virtual void OnUnSelectObject(Transform unselectObj, Transform selectObj, ClickType click) { }

    public virtual void OnTriggerObject(Transform obj, ActionType type) { }

    public virtual void OnMoveObject(Transform obj, AttachType type) { }

    public virtual void OnRotateObject(Transform obj, AttachType type) { }

    /// <summary>
    /// Runs this page's handler for the event, if it registered one.
    /// </summary>
    public virtual void OnEvent(UICoreEventTag tag, UICoreEventParam param)
    {
        UICoreEvent ev;
        if (m_Events.TryGetValue(tag, out ev))
        {
            ev.Invoke(param);
        }
    }

    public void SendMsg(UICoreMsg.MsgType type, HEnum tag, UICoreMsg msg)
    {
        SendMsg(type, ReferenceEquals(tag, null) ? null : tag.ToString(), msg);
    }

    /// <summary>
    /// MSG_CLOSE closes the open page of that name; MSG_SET_FRONT closes the pages above it.
    /// </summary>
    public void SendMsg(UICoreMsg.MsgType type, string tag, UICoreMsg msg)
    {
        PagesManager.GetOne().OnMsg(type, tag, msg);
    }
}
