/*
 * Proxy that creates its UI data dictionary and registers the UICommonCoinGet data that
 * HomeManager fills before opening the animation.
 */
using UnityEngine;
using ui.framework;
using System.Collections.Generic;

public class UIProxyCommonCoinGet : UIProxyBase
{
    public UIProxyCommonCoinGet()
    {
        m_uidatas = new Dictionary<string, UIDataBase>();
        this.RegisterUIData<UICommonCoinGet>();
    }
}
