/*
 * Singleton that runs one level of a tile puzzle. StartLevel resets completion stats, spends an
 * energy point and builds level data from the config stored by OnGetNextLevelConfigData. The game
 * UI then registers its tile controllers, and later data updates, clicks and animations reach them
 * by each model's SortIndex. Completion is a chain: tiles play collect animations one by one, a
 * diagonal sweep animates the question grid, and a timer finally reports results.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;
/// <summary>
/// 关卡管理器单例类
/// </summary>
public class LevelManager: Singleton<LevelManager>
{   
    private LevelData                   CurrentLevelData         = new LevelData();                   // 当前关卡数据
    private List<UICtrlTiled>           m_CtrlTiledList          = new List<UICtrlTiled>();           // 砖块控制器列表
    private LevelConfigData             m_CurrentLevelConfigData = new LevelConfigData();             // 当前关卡配置数据
    public NewGuideSteps NewGuideSteps;
    
    public  int                         CashBalloonTiledCount    => CurrentLevelData.CashBalloonTiledCount;
    public  int                         QuestionTiledCount       => CurrentLevelData.QuestionTiledCount;
    public  int                         AnswerTiledCount         => CurrentLevelData.AnswerTiledCount;

    public int MysteriousCount => CurrentLevelData.MysteriousBacketTiledCount;
    
    private bool                        m_WaitComplete;
    
    public UpgradeLevelDeSerialData CurrentUpgradeLevelDeSerialData { get; private set; }
    
    public LevelCompleteData LevelCompleteData;
    
    private DateTime m_GameStartTime;

    
    public bool IsMysteriousClick = false;

    private LevelRedPacketData m_levelRedPacketData;
    public LevelRedPacketData LevelRedPacketData
    {
        get
        {
            return m_levelRedPacketData;
        }
        set
        {
            m_levelRedPacketData = value;
        }
    }

    private bool m_IsNeedGameComplete;
    
    public override void OnAwake()
    {
    }
    
    public override void OnStart()
    {
        
    }


    // 随机出题
    public bool StartLevel()
    {
        m_GameStartTime = System.DateTime.Now;
        LevelCompleteData.ResetData();

        // Energy is spent before loading, so a level that fails to generate still costs one point.
        User.Instance.EnergyCount--;

        return LoadTargetLevelConfigData();
    }

    public void OnGetNextLevelConfigData(int level, string question, string answer)
    {
        User.Instance.MaxLevel = level;
        
        LevelCompleteData.current_level = level;
        
        m_CurrentLevelConfigData.Level             = User.Instance.MaxLevel;
        m_CurrentLevelConfigData.QuestionContent   = question;
        m_CurrentLevelConfigData.AnswerContent     = answer;
    }

    public void OnUpgradeLevelDeSerialData(UpgradeLevelDeSerialData data)
    {
        CurrentUpgradeLevelDeSerialData = data;
        
        OnGetNextLevelConfigData(data.current_level, data.current_idiom_content, data.current_idiom_answer);
    }
    
    private bool LoadTargetLevelConfigData()
    {
        // Per-level flags and the controller list are reset before the data refresh, so
        // controllers must be bound again through OnBindTiledDataAndCtrl for each level.
        IsMysteriousClick = false;
        m_WaitComplete = false;
        m_HaveMysterious = false;
        m_CurrentMysteriousData = null;
        m_CtrlTiledList.Clear(); // 清空砖块控制器列表

        CurrentLevelData.RefreshLevelData(m_CurrentLevelConfigData); // 刷新当前关卡数据
        // 关卡出题失败
        if (CurrentLevelData.AnswerTiledCount == 0 || CurrentLevelData.QuestionTiledCount == 0)
        {
            // An empty answer or question set means generation failed; the game UI is not opened
            // and the caller gets false.
            return false;
        }
        
        CurrentLevelData.LoadRedPacketData();
        
        // 打开游戏界面
        UIManager.Instance.OpenUI<UICtrlGame>();
        
        return true;
    }

    /// <summary>
    /// 绑定砖块数据和控制器
    /// </summary>
    /// <param name="ctrlList"> 砖块控制器列表 </param>
    public void OnBindTiledDataAndCtrl(List<IUICtrlBase> ctrlList)
    {
        if (CurrentLevelData.AnswerTiledCount == 0 || CurrentLevelData.QuestionTiledCount == 0)
        {
            return;
        }

        foreach (var iuiCtrlBase in ctrlList)
        {
            // The cast throws if any controller is not a UICtrlTiled; each controller's list
            // position must match the SortIndex of its tile model.
            m_CtrlTiledList.Add((UICtrlTiled)iuiCtrlBase);
        }

        CurrentLevelData.RefreshUI(); // 刷新UI
        
        // During the second guide step, the guide opens from a 0.7 s one-shot timer rather than at
        // once, and TryOpenPlayGuide checks the step again when the timer fires.
        if (NewGuideSteps == NewGuideSteps.Second_Answer)
        {
            // 加载引导
            UIManager.Instance.CreateTimer(new TimerData
            {
                type = TimerType.enOnce,
                interval = 0.7f,
                body = TryOpenPlayGuide,
                objthis = this
            });
        }
    }

    public void OnRestart()
    {
        m_WaitComplete = false;
        
        CurrentLevelData.OnRestart();
    }
    
    /// <summary>
    /// Reports whether a luck bag is due, meaning MaxLevel is a multiple of luck_bag_interval_level
    /// (for example level 10 with interval 5), along with the whole seconds since StartLevel.
    /// </summary>
    public void OnComplete()
    {
        // 判断是否完成幸运袋
        AndroidManager.OnGameComplete((User.Instance.MaxLevel % HomeManager.Instance.GameStatusData.luck_bag_interval_level) == 0);
        
        LevelCompleteData.completion_time = (int)(System.DateTime.Now - m_GameStartTime).TotalSeconds;
        
        AndroidManager.OnLevelComplete(LevelCompleteData);
    }
    
    public void OnQuit()
    {
        CurrentLevelData.OnQuit();
        
        m_CtrlTiledList.Clear();
    }

    public void OnInitCtrlTiledData(TiledDataModel dataModel)
    {
        // Models whose SortIndex has no bound controller are skipped silently; a mysterious tile
        // is remembered for OnCheckMysteriousState.
        if (m_CtrlTiledList.Count > dataModel.SortIndex)
        {
            m_CtrlTiledList[dataModel.SortIndex].InitTiledData(dataModel);
            if (dataModel.IsMysterious)
            {
                m_HaveMysterious = true;
                m_CurrentMysteriousData = dataModel;
            }
        }
    }
    
    public void OnUpdateCtrlTiled(TiledDataModel dataModel)
    {
        if (m_CtrlTiledList.Count > dataModel.SortIndex)
        {
            m_CtrlTiledList[dataModel.SortIndex].UpdateTiledData(dataModel);
        }
    }

    public void OnClickTiled(int guid, bool isAnswerTiled)
    {
        CurrentLevelData.OnClickTiled(guid, isAnswerTiled);
        
        // Clicking an answer tile during the second guide step ends the guide, closes its UI and
        // reports that the guide is done.
        if(NewGuideSteps == NewGuideSteps.Second_Answer && isAnswerTiled)
        {
            NewGuideSteps = NewGuideSteps.Finished;
                
            UIManager.Instance.CloseUI<UICtrlGuide>();

            AndroidManager.OnPlayGuideComplete();
        }
        
    }

    public void StartPlayWrightAnimation(List<TiledDataModel> list, int currentIndex = 0)
    {
        // End of the chain: the sweep starts only if OnWaitComplete flagged the level and no
        // mysterious tile was clicked; the flag is cleared so the sweep runs once.
        if (currentIndex >= list.Count)
        {
            if (m_WaitComplete && !IsMysteriousClick)
            {
                m_WaitComplete = false;
                OnPlayCompleteAnimation();
            }

            return;
        }
        
        var dataModel = list[currentIndex];
        // The model is marked completed before it animates; the next tile starts only from this
        // animation's callback, so tiles play strictly one after another.
        dataModel.UpdateTiledState(TiledState.Completed);
        
        // If the model has no bound controller, the chain stops here and the completion sweep
        // never starts.
        if(m_CtrlTiledList.Count > dataModel.SortIndex)
        {
            m_CtrlTiledList[dataModel.SortIndex].PlayCollectBagAnimation(() =>
            {
                StartPlayWrightAnimation(list, ++currentIndex);
            });
        
            // The red-packet event carries the view of the tile at index 3, the fourth in the
            // list.
            if (currentIndex == 3)
            {
                EventDispatcher.Notify("OnPlayRedPacketAnimation", m_CtrlTiledList[dataModel.SortIndex].View.transform);
            }
        }
    }

    public void PlayContentWrongAnimation(TiledDataModel dataModel)
    {
        if (m_CtrlTiledList.Count > dataModel.SortIndex)
            m_CtrlTiledList[dataModel.SortIndex].PlayContentWrongAnimation();
    }

    public void OnWaitComplete()
    {
        // This only sets the flag and masks input; the sweep starts when StartPlayWrightAnimation
        // reaches the end of its list.
        m_WaitComplete = true;
        
        Utils.SetMask(true);
    }

    /// <summary>
    /// The sweep grid is 9 by 9, so anti-diagonal indices run from 0 to m + n - 2 = 16.
    /// </summary>
    private int m = 9;

    private int n = 9;

    public void OnPlayCompleteAnimation(int index = 0)
    {
        // After the last diagonal (index 16), OnComplete is scheduled 0.8 s later.
        if (index > m + n - 2)
        {
            UIManager.Instance.CreateTimer(new TimerData
            {
                type = TimerType.enOnce,
                interval = 0.8f,
                body = OnComplete,
                objthis = this
            });

            return;
        }
        
        bool needDelay = false;

        // A cell in row i and column index - i has guid i * 9 + column + 1; for index 2 this
        // visits guids 3, 11 and 19. The loop stops at its first failing check, so from index 9 on
        // it does nothing.
        for (int i = 0; i <= index && i < n && index - i < m; i++)
        {
            int guid = i * 9 + (index - i + 1);
            if (CurrentLevelData.TryGetQuestionModel(guid, out TiledDataModel dataModel))
            {
                needDelay = true;

                if (m_CtrlTiledList.Count > dataModel.SortIndex)
                {
                    m_CtrlTiledList[dataModel.SortIndex].PlayCompleteAnimation();
                }
            }
        }

        // This loop covers diagonals 9 to 16, which the first loop skips. For index 9 it visits
        // guids 18, 26 and so on up to 74; for lower indices its first check fails at once.
        for (int i = m - 1; i >= 0 && index - i >= 0 && index - i < n && index - i > 0; i--)
        {
            int guid = (index - i) * 9 + (i + 1);
            if (CurrentLevelData.TryGetQuestionModel(guid, out TiledDataModel dataModel))
            {
                needDelay = true;

                if (m_CtrlTiledList.Count > dataModel.SortIndex)
                {
                    m_CtrlTiledList[dataModel.SortIndex].PlayCompleteAnimation();
                }
            }
        }

        // A diagonal with no question tiles moves on at once, without the 0.12 s wait.
        if (!needDelay)
        {
            OnPlayCompleteAnimation(++index);
            
            return;
        }

        UIManager.Instance.CreateTimer(new TimerData
        {
            type = TimerType.enOnce,
            interval = 0.12f,
            body = () => { OnPlayCompleteAnimation(++index); },
            objthis = this
        });
    }

    /// <summary>
    /// The 0.7 second timer lands here. If the guide is already in Started, it is not opened twice;
    /// if an answer tile was clicked first (Finished), it is not opened at all.
    /// </summary>
    private void TryOpenPlayGuide()
    {
        if (NewGuideSteps == NewGuideSteps.Started || NewGuideSteps == NewGuideSteps.Finished)
            return;
        
        // The guide answer index must have a bound controller, or the list indexer throws.
        var sortIndex = CurrentLevelData.GetGuideAnswerTiledSortIndex();
        var guideData = new GuideData
        {
            Guide_Object = m_CtrlTiledList[sortIndex].View.gameObject,
            Tips_Content = "来组合第一个成语",
            Tips_Position  = 1,
            Tips_Distance  = 0.1f
        };
        UIManager.Instance.OpenUI<UICtrlGuide>(guideData);
    }

    private bool m_HaveMysterious;

    public bool HaveMysterious => m_HaveMysterious;
    private TiledDataModel m_CurrentMysteriousData;

    public void OnCheckMysteriousState(int guid)
    {
        // Only the remembered mysterious tile's guid triggers this. It sets IsMysteriousClick,
        // which holds back the completion sweep, and hides that tile once.
        if (m_HaveMysterious && m_CurrentMysteriousData != null && m_CurrentMysteriousData.Guid == guid)
        {
            IsMysteriousClick = true;
            m_HaveMysterious = false;
            m_CtrlTiledList[m_CurrentMysteriousData.SortIndex].Hide();
        }
    }
}
