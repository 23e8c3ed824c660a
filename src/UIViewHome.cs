/*
 * Holds the references a controller reads through View after Attach takes this component from the
 * screen root. They are grouped by area: buttons, role, house, tree, mount, tip, effects and
 * background rects. Each group pairs visuals with the Animation or effect parent that goes with
 * them.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewHome : UIViewBase
{
    public GameObject Mask;
    public GameObject Update_Button;
    public Image UpdateImg;

    /// <summary>
    /// Each button with a red object beside it keeps the two as separate GameObjects, so each can
    /// be shown or hidden independently.
    /// </summary>
    public GameObject RankBtn;
    public GameObject TaskBtn;
    public GameObject TaskBtnRed;
    public GameObject RedPacketBtn;
    public GameObject RedPacketProgressParent;
    public Image RedPacketProgressImg;
    public Animation RedPacketAnim;
    public GameObject RedPacketClickEffObj;

    public GameObject ChatBtn;
    public GameObject ChatRed;

    public Image RoleTipImg;
    public Animation RoleAnim;
    public Image RoleImg;
    public Text RoleLevelTxt;
    public Text RoleOfficialTxt;
    public RectTransform RoleTipRect;

    public Image HouseImg;
    public Animation HouseAnim;

    public Image Tree;
    public Text TreeDownTime;
    public GameObject TreePopBtn;

    public Image Mount;

    public GameObject StartGameBtn;

    public Text RedPacketTipTxt;
    public GameObject RedPacketTipParent;
    public Animation RedPacketTipAnim;

    /// <summary>
    /// One effect object and several Transform parents, which fit the parent argument of the
    /// controller base's Instantiate.
    /// </summary>
    public GameObject SkinUpEffObj;
    public Transform RoleUpEffParent;
    public Transform TreeUpEffParent;
    public Transform HouseUpEffParent;
    public Transform MountUpEffParent;
    public Transform RedPacketClickEffParent;
    public RectTransform BG_Top;
    public RectTransform BG_Bottom;
    public RectTransform BG_Middle;
    public Text UnLockTxt;
    public GameObject SavingPotRoot;
}
