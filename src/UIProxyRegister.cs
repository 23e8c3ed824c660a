/*
 * Defines the pooled session payloads that UI proxies hand to callers and registers each one
 * against its SessionRoute id. Every payload overrides Reset to restore its field defaults, so a
 * reused instance starts clean. SessionRegister is a lazily created singleton, but its
 * registrations happen only when OnStart is called, and Instance does not call it. One payload
 * type serves the life, coin and cash position routes, and each top-bar getter fills only its own
 * field.
 */
using Lib.Core;
using Newtonsoft.Json;
using ui.framework;
using UnityEngine;

public class SessionTest : SessionContent
{
    public int val = 0;
    public override void Reset()
    {
        val = 0;
    }
}
public class SessionPos : SessionContent
{
    public Vector3 pos = Vector3.zero;
    public override void Reset()
    {
        pos = Vector3.zero;
    }
}
public class SessionLuckStar : SessionContent
{
    /// <summary>
    /// -1 is both the initial value and the value Reset restores.
    /// </summary>
    public int RemainTimes = -1;
    public override void Reset()
    {
        RemainTimes = -1;
    }
}
public class SessionLifeCoinPos : SessionContent
{
    /// <summary>
    /// Vector2.zero converts implicitly to a zero Vector3, matching Reset.
    /// </summary>
    public Vector3 LifePos = Vector2.zero;
    public Vector3 CoinPos = Vector2.zero;
    public Vector3 CashPos = Vector3.zero;
    public override void Reset()
    {
        LifePos = Vector3.zero;
        CoinPos = Vector3.zero;
        CashPos = Vector3.zero;
    }
}
public class SessionSavingPotPos : SessionContent
{
    public Vector3 Pos = Vector2.zero;
    public override void Reset()
    {
        Pos = Vector3.zero;
    }
}
/// <summary>
/// 协议处理句柄
/// </summary>
public class SessionRegister : SessionRegisterBase
{
    private static SessionRegister s_instance;

    private SessionRegister() { }

    public static SessionRegister Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new SessionRegister();
                // OnAwake runs once, right after creation, and does nothing.
                s_instance.OnAwake();
            }
            return s_instance;
        }
    }

    protected void OnAwake()
    {
    }

    public void OnStart()
    {
        this.Register<SessionTest>((int)SessionRoute.TEST);
        this.Register<SessionPos>((int)SessionRoute.REPOS);
        this.Register<SessionLuckStar>((int)SessionRoute.LUCKSTAR);
        this.Register<SessionLifeCoinPos>((int)SessionRoute.RequestLifePos);
        this.Register<SessionLifeCoinPos>((int)SessionRoute.RequestCoinPos);
        this.Register<SessionLifeCoinPos>((int)SessionRoute.RequestCashPos);
        this.Register<SessionSavingPotPos>((int)SessionRoute.RequestSavingPotPos);
     }
}
