/*
 * Proxy that registers UISavingPot data and answers saving-pot position requests. It invokes
 * RequestSavingPotPosEvent, whose handler returns the position as a boxed object.
 */
using ui.framework;
using UnityEngine;
using System.Collections.Generic;
public class UIProxySavingPot : UIProxyBase
{
    public UIProxySavingPot()
    {
        m_uidatas = new Dictionary<string, UIDataBase>();
        this.RegisterUIData<UISavingPot>();
    }

    public delegate object RequestSavingPotPosHanlder();
    public event RequestSavingPotPosHanlder RequestSavingPotPosEvent;

    /// <summary>
    /// Only RequestSavingPotPos is answered, synchronously; other ids never invoke the callback.
    /// The result is cast to D, so callers must request a type SessionSavingPotPos fits, such as
    /// SessionContent.
    /// </summary>
    public override void Request<D>(int sessionId, System.Action<int, D> action)
    {
        SessionRoute session = (SessionRoute)sessionId;
        switch (session)
        {
            case SessionRoute.RequestSavingPotPos:
                D save = (D)GetSavingPotPos(sessionId);
                action(sessionId, save);
                break;
        }
    }

    SessionContent GetSavingPotPos(int sessionId)
    {
        // A handler must be subscribed and must return a boxed Vector3; with several handlers,
        // only the last one's return value is used.
        object obj = RequestSavingPotPosEvent();
        SessionSavingPotPos session = Fetch<SessionSavingPotPos>(sessionId);
        session.Pos = (Vector3)obj;
        return session;
    }
    
}
