/*
 * Holds only its own RectTransform for a controller to reach through View.
 */
using ui.framework;
using UnityEngine;

public class UIViewLantern : UIViewBase
{
    public RectTransform SelfRect;
}
