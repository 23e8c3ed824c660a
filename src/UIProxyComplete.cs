/*
 * Proxy with an empty constructor that registers no UI data and adds nothing to UIProxyBase.
 */
using Lib.Core;
using ui.framework;
using UnityEngine;

public class UIProxyComplete : UIProxyBase
{
    public UIProxyComplete() { }
}
