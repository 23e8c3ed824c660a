/*
 * A proxy whose Request and Respond bodies are empty, so neither invokes the supplied callback.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using ui.framework;

public class UITemplateProxy : UIProxyBase
{
    public UITemplateProxy()
    {

    }

    public override void Request<D>(int sessionId, Action<int, D> action)
    {
        
    }

    public override void Respond<D>(int sessionId, Action<int, D> action)
    {
        
    }
}
