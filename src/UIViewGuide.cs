/*
 * Holds a GUIGuideImage, a tips text and a hand rect for a controller.
 */
using ui.framework;
using UnityEngine;
using UnityEngine.UI;

public class UIViewGuide : UIViewBase
{
    public GUIGuideImage GuideImage;
    public Text Tips;
    public RectTransform Hand;
}
