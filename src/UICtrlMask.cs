/*
 * Opens visible and then shows or hides its mask image whenever OnSetMaskEvent carries true or
 * false. Closing removes the listener before deregistering and destroying the UI.
 */
using ui.framework;
using UnityEngine;

public class UICtrlMask : UICtrlBase<UIViewMask>
{
    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        Show();
    }

    public override void RegisterEvents()
    {
        AddEvent<bool>(GCEventType.OnSetMaskEvent, OnShowMaskEvent);
    }

    public override void UnRegisterEvents()
    {
        RemoveEvent<bool>(GCEventType.OnSetMaskEvent, OnShowMaskEvent);
    }

    private void OnShowMaskEvent(bool isShow)
    {
        View.Mask.gameObject.SetActive(isShow);
    }

    public override void OnViewNotify(int state)
    {

    }

    public override void Refresh()
    {

    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();
        UIManager.Instance.RemoveUI<UICtrlMask>();
        Destroy();
    }
}
