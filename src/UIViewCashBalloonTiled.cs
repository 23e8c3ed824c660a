/*
 * Holds a single object reference for a controller to read through View.
 */
using UnityEngine;
using ui.framework;

public class UIViewCashBalloonTiled : UIViewBase
{
    public GameObject SelfObj;
}
