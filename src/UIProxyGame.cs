/*
 * Proxy that starts with an empty UI data dictionary. Its Request and Respond overrides pass each
 * call unchanged to UIProxyBase, so all session handling stays in the base class.
 */
using System.Collections.Generic;
using ui.framework;
using UnityEngine;

public class UIProxyGame : UIProxyBase
{
    public UIProxyGame()
    {
        m_uidatas = new Dictionary<string, UIDataBase>() { };
    }

    public override void Request<D>(int sessionId, System.Action<int, D> action)
    {
        base.Request<D>(sessionId, action);
    }

    public override void Respond<D>(int sessionId, System.Action<int, D> action)
    {
        base.Respond<D>(sessionId, action);
    }


}
