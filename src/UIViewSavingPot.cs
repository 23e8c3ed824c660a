/*
 * Holds an ingot object, its count text, an icon rect, a background and an animation for a
 * controller.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewSavingPot : UIViewBase
{
    public GameObject SavingPotIngot;
    public Text SavingPotCount;
    public RectTransform IconRoot;
    public GameObject BgObj;
    public Animation Anim;
}
