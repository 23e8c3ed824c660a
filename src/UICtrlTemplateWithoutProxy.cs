/*
 * A view-only controller on UIViewTemplate with no proxy. Open ignores its data and shows the view
 * through Refresh, and Close reaches Destroy(true) through OnDestroy.
 */
using UnityEngine;
using ui.framework;

public class UICtrlTemplateWithoutProxy : UICtrlBase<UIViewTemplate>
{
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
}
