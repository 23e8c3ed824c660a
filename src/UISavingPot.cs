/*
 * Carries the saving pot's position, scale and display flags; Reset restores zero position, unit
 * scale and both flags off.
 */
using ui.framework;
using UnityEngine;

public class UISavingPot : UIDataBase
{
    public Vector3 Pos;
    public bool IsDelayShow;
    public bool IsShwoBg;
    public Vector3 Scale;

    public override void Reset()
    {
        Pos = Vector3.zero;
        IsDelayShow = false;
        IsShwoBg = false;
        Scale = Vector3.one;
    }
}
