/*
 * Proxy that creates its UI data dictionary and registers a single UIHome data entry.
 */
using System.Collections.Generic;
using ui.framework;

public class UIProxyHome : UIProxyBase
{
    public UIProxyHome()
    {
        m_uidatas = new Dictionary<string, UIDataBase>();
        this.RegisterUIData<UIHome>();
    }
}
