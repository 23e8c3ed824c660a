/*
 * UICommonCoinGet carries the target position, the coin text, the animation type and two callbacks
 * into UICtrlCommonCoinGet. On open the controller hides all three fly widgets, enables the one
 * matching ShowAnimType, and starts its animation with the per-fly callback. Tick then polls
 * IsUsed on all three widgets and invokes OnAllAnimEndCallBack once when none is busy. An
 * unrecognised type calls that end callback at once and starts nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ui.framework;

/// <summary>
/// 全局获取金币界面构造
/// </summary>
public class UICommonCoinGet : UIDataBase
{
    public System.Action<ShowAnimType, string, Vector3> OnFlyEndCallBack;
    public System.Action OnAllAnimEndCallBack;
    public string Coins;
    public Vector3 TargetPos;

    public ShowAnimType ShowAnimType;

    public override void Reset()
    {
        // Only the per-fly callback is cleared here; the other fields keep their values.
        OnFlyEndCallBack = null;
    }
}
/// <summary>
/// 全局获取金币界面控制器
/// </summary>
public class UICtrlCommonCoinGet : UICtrlBase<UIViewCommonCoinGet, UIProxyCommonCoinGet>
{
    private UICommonCoinGet m_UIData;

    private bool m_isStartAnim;

    public override void Open(UIDataBase data)
    {
        m_UIData = (UICommonCoinGet)data;
        Init();
        Show();
        ShowMask();
        Refresh();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // All three widgets start hidden so that only the one Refresh picks becomes visible.
        View.CoinFly.gameObject.SetActive(false);
        View.CashFly.gameObject.SetActive(false);
        View.IngotFly.gameObject.SetActive(false);
    }

    public override void Refresh()
    {
        FlyCoin coin = null;

        var type = m_UIData.ShowAnimType;
        if (type == ShowAnimType.RED_PACKET)
        {
            coin = View.CoinFly;
        }
        else if (type == ShowAnimType.CASH)
        {
            coin = View.CashFly;
        }
        else if (type == ShowAnimType.INGOT)
        {
            coin = View.IngotFly;
        }
        if (coin == null)
        {
            m_UIData.OnAllAnimEndCallBack?.Invoke();
            return;
        }
        coin.gameObject.SetActive(true);

        FlyCoinsAniStruct struc = new FlyCoinsAniStruct(m_UIData.TargetPos, m_UIData.OnFlyEndCallBack, m_UIData.Coins);
        coin.InitAnimation(struc, m_UIData.ShowAnimType);
        // Set only after an animation starts, so Tick fires the end callback once, and never for
        // the early-return path above.
        m_isStartAnim = true;
    }

    public override void Tick()
    {
        if (m_isStartAnim)
        {
            // Waits on all three widgets, not just the chosen one, before declaring the animation
            // finished.
            if (View.CoinFly.IsUsed)
                return;
            if (View.CashFly.IsUsed)
                return;
            if (View.IngotFly.IsUsed)
                return;

            m_isStartAnim = false;
            m_UIData.OnAllAnimEndCallBack?.Invoke();
        }
    }

    public override void Close()
    {
        OnDestroy();
    }

    public override void OnDestroy()
    {
        UIManager.Instance.RemoveUI<UICtrlCommonCoinGet>();
        base.Destroy(true);
    }

    public override void OnViewNotify(int state)
    {
        
    }

    public override void OnProxyNotify(int state)
    {

    }

    private void ShowMask()
    {
        View.Mask.SetActive(true);
    }

}
