/*
 * Holds four rect transforms that a controller of this view reads through View.
 */
using UnityEngine;
using UnityEngine.UI;
using ui.framework;

public class UIViewBalloon : UIViewBase
{
    public RectTransform BalloonRect;
    public RectTransform BalloonSize;
    public RectTransform OriRoot;
    public RectTransform TargetRoot;
}
