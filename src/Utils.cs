/*
 * A static grab bag of game helpers. It covers pointer-over-UI tests, id/name mapping for periodic
 * activities, mm:ss formatting, mouse clamping, particle colours and fly effects. It also drives
 * UI layering, unlock-text building and the opening of a couple of UI panels. Several helpers
 * forward to other systems (EventDispatcher events, UIManager proxies, Core.Utility) rather than
 * doing the work here. One StringBuilder is shared by all callers through StrBuilder.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 工具
/// </summary>
public class Utils
{
    /// <summary>
    /// Shared buffer; RefreshUnLockTxt clears it before use, so any caller's content in it is lost
    /// when that method runs.
    /// </summary>
    private static StringBuilder m_strBuilder = new StringBuilder(100);

    private const string UNLOCK_STR1 = "还差";
    private const string UNLOCK_STR2 = "关解锁新";
    private const string UNLOCK_OFFICIAL_STR = "官职";
    private const string UNLOCK_MOUNT_STR = "座驾";
    private const string UNLOCK_TREE_STR = "摇钱树";
    private const string UNLOCK_HOUSE_STR = "房屋";
    private const string UNLOCK_RED_PACKET_STR = "红包";
    private const string COLOR_RED = "<color=#d53a26>";
    private const string COLOR_RED1 = "</color>";

    public static StringBuilder StrBuilder
    {
        get { return m_strBuilder; }
    }

    //是否点击在UI上
    public static bool IsPointerOverGameObject()
    {
        // Builds a synthetic pointer event at the current mouse position and raycasts it through
        // every UI raycaster. Any hit at all counts as "over UI".
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        var list = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;
    }

    /// <summary>
    /// This mapping and ChangePA_Name2ID must list the same pairs. An unknown id asserts and
    /// returns "UnknownID"; an unknown name returns -1.
    /// </summary>
    public static string ChangePA_ID2Name(int activity_id)
    {
        switch (activity_id)
        {
            case 0:
                return "Accumulate_Reward";
            case 1:
                return "Streak_Reward";
            case 2:
                return "SweetAttack";
        }
        DebugView.assert("Found Unknown ID!Check Periodic Activity ID");
        return "UnknownID";
    }

    public static int ChangePA_Name2ID(string activity_name)
    {
        switch (activity_name)
        {
            case "Accumulate_Reward":
                return 0;
            case "Streak_Reward":
                return 1;
            case "SweetAttack":
                return 2;
        }
        DebugView.assert("Found Unknown Name!Check Periodic Activity Name");
        return -1;
    }

    private const int SECOND_PRE_MINUTE = 60;
    private const int TEN_VALUE = 10;
    public static string GetMinuteSecondFormat(long val)
    {
        return GetMinuteSecond(val);
    }

    /// <summary>
    /// Splits seconds into minutes and seconds and zero-pads each below 10. For example, 125 gives
    /// "02:05". Minutes are not capped at 59, so 3600 gives "60:00".
    /// </summary>
    private static string GetMinuteSecond(long val)
    {
        long m = val / SECOND_PRE_MINUTE;
        long s = val % SECOND_PRE_MINUTE;
        string minutePad = string.Empty;
        if (m < TEN_VALUE)
        {
            minutePad = "0";
        }
        string secondPad = string.Empty;
        if (s < TEN_VALUE)
        {
            secondPad = "0";
        }
        return minutePad + m + ":" + secondPad + s;
    }
    private static string GetMinuteSecondFormat(int val)
    {
        return GetMinuteSecond(val);
    }



    public static Vector3 GetMousePos()
    {
        // Clamps x to [0, Screen.width] and y to [0, Screen.height] while leaving z unchanged, for
        // pointers outside the game window.
        Vector3 mousePos = Input.mousePosition;
        mousePos.x = mousePos.x >= Screen.width ? Screen.width : mousePos.x;
        mousePos.x = mousePos.x <= 0 ? 0 : mousePos.x;
        mousePos.y = mousePos.y >= Screen.height ? Screen.height : mousePos.y;
        mousePos.y = mousePos.y <= 0 ? 0 : mousePos.y;

        return mousePos;
    }

    public static string GetCalenderStr(int index)
    {
        return Core.Utility.GetCalenderStr(index);
    }

    public static bool IsZero(float value)
    {
        return Core.Utility.IsZero(value);
    }

    public static void ChangeParticleColor(CustomizeColorArray array, ParticleSystem particle)
    {//纯色 1  随机两种颜色
        // MainModule is a Unity struct that writes through to the particle system, so assigning
        // startColor on this copy changes the particle itself.
        ParticleSystem.MainModule main = particle.main;

        // Each colour type maps to one MinMaxGradient mode. A type not listed here leaves the
        // start colour as it was.
        if (array.type == CustomizeColorType.color)
        {
            main.startColor = new ParticleSystem.MinMaxGradient() { mode = ParticleSystemGradientMode.TwoColors, colorMin = array.color.minColor, colorMax = array.color.maxColor };
        }
        else if (array.type == CustomizeColorType.gradient)
        {
            main.startColor = new ParticleSystem.MinMaxGradient() { mode = ParticleSystemGradientMode.TwoGradients, gradientMin = array.gradient.minColor, gradientMax = array.gradient.maxColor };
        }
        else if (array.type == CustomizeColorType.normalGradient)
        {
            main.startColor = new ParticleSystem.MinMaxGradient() { mode = ParticleSystemGradientMode.Gradient, gradient = array.normalGradient.color };
        }
        else if (array.type == CustomizeColorType.normalColor)
        {
            main.startColor = new ParticleSystem.MinMaxGradient() { mode = ParticleSystemGradientMode.Color, color = array.normalColor.color };
        }
    }

    public static void OnPlayEnergyFlyAnimation(Transform parent, Vector3 oriPos, Vector3 FlyTargetPos, System.Action ArrivedCallback)
    {
        // If the prefab load, the instantiate or the component lookup yields null, the method
        // stops silently and ArrivedCallback is never invoked.
        GameObject original = Singleton<ResourceManager>.Instance.LoadAsset<GameObject>(ResourceType.Prefab, "EnergyFly");
        if (null != original)
        {
            // The clone is parented without keeping world position, then placed in world space at
            // oriPos.
            GameObject clone = GameObject.Instantiate(original, parent, false);
            if (null != clone)
            {
                clone.transform.position = oriPos;
                EnergyFlyAnimation flyAni = clone.GetComponent<EnergyFlyAnimation>();
                if (null != flyAni)
                {
                    flyAni.StartFly(FlyTargetPos, ArrivedCallback);
                }
            }
        }
    }

    public static void ResetTopInfomationLayout(TopInfomationTypeEnum typeEnum, bool isRefresh = true)
    {
        // The layout type is stored on the top-bar UI data first. The refresh event only tells
        // listeners to reapply it, so callers can pass false to batch changes.
        UIManager.Instance.GetUIData<UIProxyTopInfomation, UITopInfomation>().TypeEnum = typeEnum;
        if (isRefresh)
        {
            EventDispatcher.Notify("OnResetTopInfomationLayout");
        }
    }

    public static void SetHightBtn(GameObject targetObj, bool isHight)
    {
        // Raising adds or reuses a Canvas with override sorting at order 2450 so the object draws
        // above normal UI. Lowering destroys whatever Canvas the object has, including one it had
        // before this method ran.
        var canvas = targetObj.GetComponent<Canvas>();
        if (isHight)
        {
            if (canvas == null)
            {
                canvas = targetObj.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                canvas.sortingOrder = 2450;
            }
            else
            {
                canvas.overrideSorting = true;
                canvas.sortingOrder = 2450;
            }
        }
        else
        {
            if (canvas != null)
            {
                GameObject.Destroy(canvas);
            }
        }
    }

    //对应换装解锁等级的文言 
    //共用方法
    public static void RefreshUnLockTxt(Text contentTxt, int level, int skinType, bool isRedCount = false)
    {
        // The text is assembled as prefix, level (wrapped in red rich-text tags when isRedCount),
        // middle text, then the skin kind's name. For example, level 3 for a house yields
        // "还差3关解锁新房屋". A skin type not listed appends no name.
        SkinType type = (SkinType)skinType;
        StrBuilder.Clear();
        StrBuilder.Append(UNLOCK_STR1);
        if (isRedCount)
        {
            StrBuilder.Append(COLOR_RED).Append(level).Append(COLOR_RED1);
        }
        else
        {
            StrBuilder.Append(level);
        }
        StrBuilder.Append(UNLOCK_STR2);
        if (type == SkinType.OfficialPosition)
        {
            StrBuilder.Append(UNLOCK_OFFICIAL_STR);
        }
        else if (type == SkinType.Mount)
        {
            StrBuilder.Append(UNLOCK_MOUNT_STR);
        }
        else if (type == SkinType.Tree)
        {
            StrBuilder.Append(UNLOCK_TREE_STR);
        }
        else if (type == SkinType.House)
        {
            StrBuilder.Append(UNLOCK_HOUSE_STR);
        }
        else if (type == SkinType.RedPacket)
        {
            StrBuilder.Append(UNLOCK_RED_PACKET_STR);
        }

        contentTxt.text = StrBuilder.ToString();
    }


    //打开储蓄罐
    public static void LoadSavingPotUI(Vector3 pos, Vector3 scale, bool isDelayShow = false, bool isShowBg = false)
    {
        // The proxy is reset before the new values are set, so fields left over from a previous
        // opening do not carry into this one.
        var proxy = UIManager.Instance.GetUIData<UIProxySavingPot, UISavingPot>();
        proxy.Reset();
        proxy.Pos = pos;
        proxy.IsDelayShow = isDelayShow;
        proxy.IsShwoBg = isShowBg;
        proxy.Scale = scale;
        UIManager.Instance.OpenUI<UICtrlSavingPot>(proxy);
    }

    public static string GetRightFormatValueStr(float value)
    {
        // The float is widened to double and rounded to two places with no zero padding. For
        // example, 2.0f gives "2" and 3.14159f gives "3.14".
        return Math.Round(value, 2).ToString();
    }

    //全局显示遮罩
    public static void SetMask(bool isShow)
    {
        // Both branches send the same event and differ only in the flag they pass to listeners.
        if (isShow)
        {
            EventDispatcher.Notify("OnSetMaskEvent", true);
        }
        else
        {
            EventDispatcher.Notify("OnSetMaskEvent", false);
        }
    }
}
