/*
 * Holds the objects, texts, images and progress rect that a controller reads through View, once
 * Attach has taken this component from the screen root.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewComplete : UIViewBase
{
    public GameObject MaskObj;
    public GameObject BackBtn;
    public Text PassLevelTxt;

    /// <summary>
    /// Mid and max each have both a text and a reward image.
    /// </summary>
    public Text ProgressMidTxt;
    public Text ProgressMaxTxt;
    public RectTransform ProgressFgRect;
    public Image MidRewardImg;
    public Image MaxRewardImg;

    public Text UnLockRedPacketTxt;

    public GameObject NextLevelBtn;
    public GameObject SavingPotRoot;
}
