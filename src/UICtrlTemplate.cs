/*
 * A minimal controller pairing UIViewTemplate with UITemplateProxy. Opening shows the view, and
 * closing destroys it.
 */
using UnityEngine;
using ui.framework;

public class UICtrlTemplate : UICtrlBase<UIViewTemplate, UITemplateProxy>
{
    /// <summary>
    /// The passed data is ignored; Open reaches Show only through Refresh.
    /// </summary>
    public override void Open(UIDataBase data)
    {
        Refresh();
    }

    public override void Refresh()
    {
        Show();
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        Destroy(true);
    }

    public override void OnViewNotify(int state)
    {
        
    }

    public override void OnProxyNotify(int state)
    {

    }
}
