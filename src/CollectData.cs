using System;
using UnityEngine;

/// <summary>
/// One flight of a collect animation: from StartPos to EndPos after WaitFly seconds, ending at
/// EndScale, then CallBack.
/// </summary>
public class CollectData
{
    public Vector3 StartPos;
    public Vector3 EndPos;
    public float WaitFly;
    public bool NeedArrive;
    public float EndScale;
    public Action CallBack;
}
