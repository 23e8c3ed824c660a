/*
 * Holds one mask object that a controller reads through View.
 */
using ui.framework;
using UnityEngine;

public class UIViewMask : UIViewBase
{
    public GameObject Mask;
}
