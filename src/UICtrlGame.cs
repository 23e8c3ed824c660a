/*
 * Runs the in-game screen. Opening it registers button and message handlers, spawns the tile
 * controls for the level, shows the level number and the lucky-packet progress bar, then adds the
 * balloon and saving-pot widgets. When a collect message names a transform, up to four packets fly
 * from it to the bar one after another, and each arrival widens the bar by a fixed share. Arrived
 * packets are kept in a pool for reuse. Completing or upgrading a level, going home and closing
 * all end in OnDestroy, which unhooks the handlers, tells LevelManager the game was quit, closes
 * the child controls and frees the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.framework;
using Core;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.UI;

public class UICtrlGame : UICtrlBase<UIViewGame, UIProxyGame>
{
    /// <summary>
    /// 红包飞行预制
    /// </summary>
    private GameObject m_RedPacketFlyPrefab;

    /// <summary>
    /// Current bar width, in the same units as the bar's sizeDelta rather than as a 0–1 fraction.
    /// </summary>
    private float m_CurrentProgress;

    /// <summary>
    /// Width added by each arriving packet, set in ProgressValue.
    /// </summary>
    private float m_SinglePacketValue;

    /// <summary>
    /// Bar width read at each Refresh, which all progress values are taken as shares of.
    /// </summary>
    private float m_OriginSizeX;

    /// <summary>
    /// 红包动画对象池
    /// </summary>
    private List<RedPacketFlyAnimation> m_FlyObjectPool = new List<RedPacketFlyAnimation>();

    private int m_RedPacketArrivedCount;

    public override void Open(UIDataBase data)
    {
        RegisterEvents();
        InitTiledMap();
        Refresh();

        LoadBalloonUI();
        LoadSavingPotUI();
    }

    private void LoadSavingPotUI()
    {
        Utils.LoadSavingPotUI(View.SavingPotRoot.transform.position, Vector3.one, true, false);
    }

    private void LoadBalloonUI()
    {
        // UIData is shared static state, so it is reset before the move type is set, and values
        // left by an earlier opening do not carry over.
        UICtrlBalloon.UIData.Reset();
        UICtrlBalloon.UIData.MoveType = BalloonMoveType.LINE;
        GameObject cashBalloonUI = UIManager.Instance.Load<UICtrlBalloon>();
        Instantiate<UICtrlBalloon>(cashBalloonUI, View.transform, null);
    }

    public override void RegisterEvents()
    {
        AddUIEvent(View.GoHome_Button, OnClickGoHomeButton);
        AddUIEvent(View.Restart_Button, OnClickRestartButton);
        AddUIEvent(View.HowToPlay_Button, OnClickHowToPlayButton);

        // Each handler added here has a matching removal in UnRegisterEvents. Keep the two lists
        // in step, or a handler will outlive the screen.
        AddEvent("OnGameComplete", OnGameComplete);

        AddEvent<Transform>("OnPlayRedPacketAnimation", OnPlayRedPacketAnimation);

        AddEvent<UpgradeLevelDeSerialData>("OnUpgradeLevelEvent", OnUpgradeLevelEvent);
    }

    public override void UnRegisterEvents()
    {
        RemoveUIEvent(View.GoHome_Button, OnClickGoHomeButton);
        RemoveUIEvent(View.Restart_Button, OnClickRestartButton);
        RemoveUIEvent(View.HowToPlay_Button, OnClickHowToPlayButton);

        RemoveEvent("OnGameComplete", OnGameComplete);

        RemoveEvent<Transform>("OnPlayRedPacketAnimation", OnPlayRedPacketAnimation);

        RemoveEvent<UpgradeLevelDeSerialData>("OnUpgradeLevelEvent", OnUpgradeLevelEvent);
    }

    private void OnWaitGameComplete()
    {
        View.Mask_Obj.SetActive(true);
    }

    private void OnUpgradeLevelEvent(UpgradeLevelDeSerialData data)
    {
        // The level data is applied before OnGameComplete opens the complete screen and destroys
        // this one.
        LevelManager.Instance.OnUpgradeLevelDeSerialData(data);
        OnGameComplete();
    }

    private void OnGameComplete()
    {
        Utils.ResetTopInfomationLayout(TopInfomationTypeEnum.Complete, true);
        UIManager.Instance.OpenUI<UICtrlComplete>(null, UIPopDefinitionEnum.UNDEFINED);
        Utils.SetMask(false);
        AppFacade.Instance.CurStateType = ENState.GAME_COMPLETE;
        this.OnDestroy();
    }

    private void OnClickGoHomeButton(GameObject obj)
    {
        Utils.ResetTopInfomationLayout(TopInfomationTypeEnum.Home, true);
        UIManager.Instance.OpenUI<UICtrlHome>(null, UIPopDefinitionEnum.UNDEFINED);
        OnDestroy();
        AndroidManager.OnClickAnswerPageHome();
        AndroidManager.OnBackToHome();
    }

    private void OnClickRestartButton(GameObject obj)
    {
        LevelManager.Instance.OnRestart();
        // The bar goes back to the level's starting width, so packets collected before the restart
        // are dropped.
        ResetRedPacketCollectProgress();
        AndroidManager.OnClickReplay();
    }

    private void OnClickHowToPlayButton(GameObject obj)
    {
        AndroidManager.OnClickHowToPlay();
    }

    public override void Refresh()
    {
        View.LevelNumber_Txt.text = string.Format("第{0}关", User.Instance.MaxLevel);

        InitRedPacketCollectProgress();
        Show();  
    }

    public override void Close()
    {
        this.OnDestroy();
    }

    public override void OnDestroy()
    {
        UnRegisterEvents();

        LevelManager.Instance.OnQuit();
        // Closes every child control, including the tiles handed to LevelManager in InitTiledMap.
        foreach (var item in Childs)
        {
            item.Close();
        }
        Childs.Clear();

        // Only packets that have already arrived are in the pool, so only those are destroyed
        // here.
        foreach (RedPacketFlyAnimation animation in m_FlyObjectPool)
        {
            GameObject.Destroy(animation.gameObject);
        }
        m_FlyObjectPool.Clear();

        UIManager.Instance.RemoveUI<UICtrlGame>();

        Destroy(true);
    }

    #region UICtrlBase自动接入
    public override void OnViewNotify(int state)
    {

    }
    #endregion

    /// <summary>
    /// 初始化地图块
    /// </summary>
    private void InitTiledMap()
    {
        // With no tile prefab the method returns before binding, so LevelManager receives no
        // controls.
        GameObject tiledObj = UIManager.Instance.Load<UICtrlTiled>();
        if (null == tiledObj)
        {
            return;
        }

        for (int i = 0; i < LevelManager.Instance.AnswerTiledCount; i++)
        {
            Instantiate<UICtrlTiled>(tiledObj, View.Answer_Root, null);
        }

        for (int i = 0; i < LevelManager.Instance.QuestionTiledCount; i++)
        {
            Instantiate<UICtrlTiled>(tiledObj, View.Question_Root, null);
        }

        GameObject cashBalloonObj = UIManager.Instance.Load<UICtrlCashBalloonTiled>();
        for (int i = 0; i < LevelManager.Instance.CashBalloonTiledCount; i ++)
        {
            Instantiate<UICtrlCashBalloonTiled>(cashBalloonObj, View.CashBalloon_Root, null);
        }

        GameObject mysteriousBalloonObj = UIManager.Instance.Load<UICtrlMysteriousTiled>();
        for (int i = 0; i < LevelManager.Instance.MysteriousCount; i ++)
        {
            Instantiate<UICtrlMysteriousTiled>(mysteriousBalloonObj, View.Mysterious_Root, null);
        }

        // LevelManager gets the whole Childs list, with answer, question, cash-balloon and
        // mysterious tiles in that creation order.
        LevelManager.Instance.OnBindTiledDataAndCtrl(Childs);
    }

    #region UICtrlBase自动接入
    public override void OnProxyNotify(int state)
    {
    }
    #endregion

    private void OnPlayRedPacketAnimation(Transform parent)
    {
        // With the lucky-bag switch off, no packet flies and the bar does not move.
        if (!HomeManager.Instance.GameStatusData.luck_bag_switch)
        {
            return;
        }

        // The prefab is loaded once and cached. If loading fails, it is tried again on the next
        // message.
        if (null == m_RedPacketFlyPrefab)
        {
            m_RedPacketFlyPrefab = ResourceManager.Instance.LoadAsset<GameObject>(ResourceType.Prefab, "RedPacketFly");
        }

        if (null != m_RedPacketFlyPrefab)
        {
            CreateRedPacketAnimation(0, parent);
        }
    }

    /// <summary>
    /// Sends packet number index and schedules the next one 0.1 s later, until indices 0 to 3 (four
    /// packets) have been sent. The collect sound plays only with the first.
    /// </summary>
    private void CreateRedPacketAnimation(int index, Transform parent)
    {
        if (index >= 4)
        {
            return;
        }

        if (index == 0)
        {
            AudiosManager.Instance.PlayOneShot(AudioId.Game_Collect_Redpacket);
        }

        RedPacketFlyAnimation flyingObj = null;
        // Reuses the oldest pooled packet and moves it under the new source before it flies.
        if (m_FlyObjectPool.Count > 0)
        {
            flyingObj = m_FlyObjectPool[0];
            flyingObj.transform.SetParent(parent);
            m_FlyObjectPool.RemoveAt(0);
        }
        else
        {
            GameObject instantiateObj = GameObject.Instantiate(m_RedPacketFlyPrefab, parent, false);
            if (null != instantiateObj)
            {
                flyingObj = instantiateObj.GetComponent<RedPacketFlyAnimation>();
            }
        }

        if (null != flyingObj)
        {
            // Reset to the parent's origin so a reused packet starts from the new source, not from
            // where it last stopped.
            flyingObj.transform.localPosition = Vector3.zero;
            flyingObj.gameObject.SetActive(true);

            // The lambda captures this call's own flyingObj, so each arrival returns its own
            // packet to the pool.
            flyingObj.StartFly(View.RedPacket_Root.position, () =>
            {
                OnRedPacketArrived(flyingObj);
            });
        }

        // The timer body reads the captured index after this increment, so a call with 0 schedules
        // 1; the increment inside the body changes nothing further. The chain runs 0, 1, 2, 3,
        // then the call with 4 returns at the guard.
        index++;
        UIManager.Instance.CreateTimer(new TimerData
        {
            type = TimerType.enOnce,
            interval = 0.1f,
            body = () =>
            {
                int childIndex = index;
                index++;
                CreateRedPacketAnimation(childIndex, parent);
            },
            objthis = this.View.gameObject,
        });
    }

    /// <summary>
    /// The packet is hidden and unparented before pooling so it does not stay under the source
    /// transform. The next CreateRedPacketAnimation gives it a parent again.
    /// </summary>
    private void OnRedPacketArrived(RedPacketFlyAnimation flyingObj)
    {
        View.RedPacketAnimation.Play();
        flyingObj.gameObject.SetActive(false);
        flyingObj.transform.SetParent(null);
        m_FlyObjectPool.Add(flyingObj);

        OnUpdateRedPacketCollectProgress();
    }

    private void InitRedPacketCollectProgress()
    {
        Vector2 sizeDelta = View.RedPacket_ProgressBar.sizeDelta;
        m_OriginSizeX = sizeDelta.x;
        ResetRedPacketCollectProgress();
    }

    private void OnUpdateRedPacketCollectProgress()
    {
        m_CurrentProgress += m_SinglePacketValue;
        UpdateProgressUI();
    }

    /// <summary>
    /// Spreads 80% of the full width over interval levels and starts at 10%, plus one share for
    /// each level already done in the current cycle. The packets of the current level fill that
    /// level's share equally. Example: width 500, interval 2, MaxLevel 4, four question tiles gives
    /// a share of 200, (4-1)%2 = 1, a start of 250 and 50 per packet, so four packets reach 450.
    /// </summary>
    private void ProgressValue()
    {
        int interval = HomeManager.Instance.GameStatusData.luck_bag_interval_level;
        // A zero interval falls back to 2, which keeps the division below from being by zero.
        if (interval == 0)
        {
            interval = 2;
        }

        float levelShare = (0.8f / interval) * m_OriginSizeX;
        m_CurrentProgress = levelShare * ((User.Instance.MaxLevel - 1) % interval) + (0.1f * m_OriginSizeX);
        m_SinglePacketValue = levelShare / LevelManager.Instance.QuestionTiledCount;
    }

    private void ResetRedPacketCollectProgress()
    {
        ProgressValue();
        UpdateProgressUI();
    }

    /// <summary>
    /// Only the width changes; the height is kept.
    /// </summary>
    private void UpdateProgressUI()
    {
        View.RedPacket_ProgressBar.sizeDelta = new Vector2(m_CurrentProgress, View.RedPacket_ProgressBar.sizeDelta.y);
    }
}
