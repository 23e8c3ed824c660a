/*
 * Forwards game events from Unity to a Java class on Android. Each method calls one static Java
 * method by name through a single AndroidJavaClass handle. Most calls carry no arguments; a few
 * pass bools or ints, and one flattens a level result into six values. Two methods also switch
 * AppFacade's current state before notifying Java, and one reads an int back. ReceiveEventManager
 * uses the crash report method to send its error text to Java.
 */
using UnityEngine;

public static class AndroidManager
{
    /// <summary>
    /// Created by the static initializer when the class is first used. Every call below looks up
    /// its Java method by the exact string name at run time, so a name that doesn't match the Java
    /// class fails at the call rather than at compile time.
    /// </summary>
    static AndroidJavaClass PluginClass = new AndroidJavaClass("com.unity.plugin.ReceiveManager");

    public static void OnUnityInitFinished()
    {
        PluginClass?.CallStatic("onUnityInitFinished");
    }

    public static void OnRefreshGameStatusFinished()
    {
        PluginClass?.CallStatic("onRefreshGameStatusFinished");
    }

    public static void OnBackToHome()
    {
        // The state is set on the Unity side before Java is told.
        // ReceiveEventManager.OnShowBalloonRedPacketEvent reads it and refreshes the lantern only
        // while it is HOME.
        AppFacade.Instance.CurStateType = ENState.HOME;
        PluginClass?.CallStatic("onBackToHome");
    }

    public static void OnLeaveHome()
    {
        // While the state stays IN_GAME, balloon red packet messages from Java raise no lantern
        // refresh.
        AppFacade.Instance.CurStateType = ENState.IN_GAME;
        PluginClass?.CallStatic("onLeaveHome");
    }

    public static void OnShowPlayGuideSuccess()
    {
        PluginClass?.CallStatic("onShowPlayGuideSuccess");
    }

    public static void OnPlayGuideComplete()
    {
        PluginClass?.CallStatic("onPlayGuideComplete");
    }

    public static void OnShowWithdrawGuideSuccess()
    {
        PluginClass?.CallStatic("onShowWithdrawGuideSuccess");
    }

    public static void OnClickWithdrawGuide()
    {
        PluginClass?.CallStatic("onClickWithdrawGuide");
    }


    public static void OnClickCoinValue()
    {
        PluginClass?.CallStatic("onClickCoinValue");
    }

    public static void OnClickWithdrawBubble()
    {
        PluginClass?.CallStatic("onClickWithdrawBubble");
    }

    public static void OnShowPowerDescDialog()
    {
        PluginClass?.CallStatic("onShowPowerDescDialog");
    }

    public static void OnShowMorePowerDialog()
    {
        PluginClass?.CallStatic("onShowMorePowerDialog");
    }

    public static void OnClickHeadImg()
    {
        PluginClass?.CallStatic("onClickHeadImg");
    }

    public static void OnClickStartPlay()
    {
        PluginClass?.CallStatic("onClickStartPlay");
    }

    public static void OnClickHowToPlay()
    {
        PluginClass?.CallStatic("onClickHowToPlay");
    }

    public static void OnClickReplay()
    {
        PluginClass?.CallStatic("onClickReplay");
    }

    public static void OnClickStartNextLevel()
    {
        PluginClass?.CallStatic("onClickStartNextLevel");
    }

    public static void OnGameComplete(bool progressFull)
    {
        // progressFull goes to Java as a single boolean argument.
        PluginClass?.CallStatic("onGameComplete", progressFull);
    }

    public static void OnGameFail()
    {
        PluginClass?.CallStatic("onGameFail");
    }

    public static void OnClickSkinUpgrade(int skinType, int skinLevel)
    {
        PluginClass?.CallStatic("onClickSkinUpgrade", skinType, skinLevel);
    }


    public static void OnClickTaskEntry()
    {
        PluginClass?.CallStatic("onClickTaskEntry");
    }

    public static void OnClickRankDetailEntry()
    {
        PluginClass?.CallStatic("onClickRankDetailEntry");
    }

    public static void OnShowReceiveCashDialog()
    {
        PluginClass?.CallStatic("onShowReceiveCashDialog");
    }

    public static void OnClickBubble()
    {
        PluginClass?.CallStatic("onClickBubble");
    }

    public static void OnClickTree(bool flag)
    {
        PluginClass?.CallStatic("onClickTree", flag);
    }

    public static void OnClickChatroomEntry()
    {
        PluginClass?.CallStatic("onClickChatroomEntry");
    }

    public static int OnGetTopOffsetValue()
    {
        // This is the one call here that reads a value back: CallStatic<int> waits for the Java
        // method and returns its int result.
        return PluginClass.CallStatic<int>("getTopOffsetValue");
    }

    public static void OnSetCoinIconPositiony(int x, int y)
    {
        // Calls the Java method setCoinIconPosition with x then y as two ints.
        PluginClass?.CallStatic("setCoinIconPosition", x, y);
    }

    public static void GoToProfilePage()
    {
        PluginClass?.CallStatic("goToProfilePage");
    }

    public static void OnClickReceiveCash()
    {
        PluginClass?.CallStatic("onClickReceiveCash");
    }

    public static void OnClickAnswerPageHome()
    {
        PluginClass?.CallStatic("onClickAnswerPageHome");
    }

    public static void OnClickUpgradeLevelResultPageHome()
    {
        PluginClass?.CallStatic("onClickUpgradeLevelResultPageHome");
    }

    public static void OnInsertWord()
    {
        PluginClass?.CallStatic("onInsertWord");
    }

    public static void OnRemoveWord()
    {
        PluginClass?.CallStatic("onRemoveWord");
    }

    public static void OnChooseBlank(bool auto)
    {
        PluginClass?.CallStatic("onChooseBlank", auto);
    }

    public static void OnInsertComplete(bool correct)
    {
        PluginClass?.CallStatic("onInsertComplete", correct);
    }

    public static void OnLevelComplete(LevelCompleteData completeData)
    {
        // The six fields go as positional arguments, so their order here must match the parameter
        // order of the Java onLevelComplete method.
        PluginClass?.CallStatic("onLevelComplete", completeData.current_level, completeData.insert_count, completeData.remove_count,
        completeData.correct_count, completeData.incorrect_count, completeData.completion_time);
    }

    public static void OnUnityCrash(string arg)
    {
        // ReceiveEventManager calls this from its catch blocks, so JSON and handler errors reach
        // the Java side as text.
        PluginClass?.CallStatic("onUnityCrash", arg);
    }


    public static void OnClickCashRedPacketEnter()
    {
        PluginClass?.CallStatic("onClickCashRedPacketEnter");
    }

    public static void OnCreateBalloonRedPacketSuccess()
    {
        PluginClass.CallStatic("onCreateBalloonRedPacketSuccess");
    }

    public static void OnClickBalloonRedPacket()
    {
        PluginClass?.CallStatic("onClickBalloonRedPacket");
    }

    public static void OnBalloonRedPacketGone()
    {
        PluginClass?.CallStatic("onBalloonRedPacketGone");
    }

    public static void OnCreateRedPacketPropSuccess()
    {
        PluginClass.CallStatic("onCreateRedPacketPropSuccess");
    }

    public static void OnClickRedPacketProp()
    {
        PluginClass?.CallStatic("onClickRedPacketProp");
    }

    public static void OnClickIngotsIcon()
    {
        PluginClass.CallStatic("onClickIngotsIcon");
    }

    public static void SetIngotsIconPosition(int x, int y)
    {
        PluginClass.CallStatic("setIngotsIconPosition", x, y);
    }

    public static void OnCrossWordBubbleShow(int type)
    {
        PluginClass.CallStatic("onCrossWordBubbleShow", type);
    }

    /// <summary>
    /// ReceiveEventManager.OnCrossWordBubbleDoneEvent later receives a type from Java and acts only
    /// when it is 1.
    /// </summary>
    public static void OnCrossWordBubbleClick(int type, bool lastWord)
    {
        PluginClass.CallStatic("onCrossWordBubbleClick", type, lastWord);
    }
}
