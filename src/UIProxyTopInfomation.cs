/*
 * Proxy for the top information bar that registers UITopInfomation data and answers three position
 * requests: life, coin and cash. Each request invokes the matching event, whose handler returns a
 * boxed Vector3. That value is stored in the pooled SessionLifeCoinPos fetched for the session id,
 * which is passed to the caller's callback before Request returns. HomeManager relies on this
 * synchronous reply to read the target position immediately.
 */
using Lib.Core;
using System.Collections.Generic;
using ui.framework;
using UnityEngine;
public class UIProxyTopInfomation : UIProxyBase
{
    #region event
    public delegate object RequestLifePosHandler();
    public event RequestLifePosHandler RequestLifePosContent;

    public delegate object RequestCoinPosHandler();
    public event RequestCoinPosHandler RequestCoinPosContent;

    public delegate object RequestCashPosHanlder();
    public event RequestCashPosHanlder RequestCashPosContent;
    #endregion

    #region 公有方法
    public UIProxyTopInfomation()
    {
        m_uidatas = new Dictionary<string, UIDataBase>();
        this.RegisterUIData<UITopInfomation>();
    }
    #endregion

    #region Request

    /// <summary>
    /// Unlisted session ids fall through the switch and never call the callback; the cast to D
    /// means callers must ask for a type SessionLifeCoinPos fits.
    /// </summary>
    public override void Request<D>(int sessionId, System.Action<int, D> action)
    {
        SessionRoute session = (SessionRoute)sessionId;
        D pos;
        switch (session)
        {
            case SessionRoute.RequestLifePos:
                 pos = (D)GetLiftPos(sessionId);
                action(sessionId, pos);
                break;
            case SessionRoute.RequestCoinPos:
                 pos = (D)GetCoinPos(sessionId);
                action(sessionId, pos);
                break;
            case SessionRoute.RequestCashPos:
                pos = (D)GetCashPos(sessionId);
                action(sessionId, pos);
                break;
        }
    }


    SessionContent GetLiftPos(int sessionId)
    {
        // Each getter needs a subscribed handler that returns a boxed Vector3, and it writes only
        // the field for its own route.
        object obj = RequestLifePosContent();
        SessionLifeCoinPos session = Fetch<SessionLifeCoinPos>(sessionId);
        session.LifePos = (Vector3)obj;
        return session;
    }

    SessionContent GetCoinPos(int sessionId)
    {
        object obj = RequestCoinPosContent();
        SessionLifeCoinPos session = Fetch<SessionLifeCoinPos>(sessionId);
        session.CoinPos = (Vector3)obj;
        return session;
    }

    SessionContent GetCashPos(int sessionId)
    {
        object obj = RequestCashPosContent();
        SessionLifeCoinPos session = Fetch<SessionLifeCoinPos>(sessionId);
        session.CashPos = (Vector3)obj;
        return session;
    }
    #endregion
}
