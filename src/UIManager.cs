using System;
using System.Collections.Generic;
using Core;
using ui.framework;
using UnityEngine;

/// <summary>
/// Opens screens from their prefabs under the scene's "middlecanvas" canvas, keeps one proxy of
/// each type, and drives the controllers' ticks and the timers each fixed frame.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private const string CANVAS_TAG = "middlecanvas";

    private Dictionary<Type, IUICtrlBase> m_uis = new Dictionary<Type, IUICtrlBase>();
    private Dictionary<Type, UIProxyBase> m_proxies = new Dictionary<Type, UIProxyBase>();
    private List<IUICtrlBase> m_ticks = new List<IUICtrlBase>();
    private Dictionary<IUICtrlBase, GameObject> m_tickRoots = new Dictionary<IUICtrlBase, GameObject>();
    private List<Timer> m_timers = new List<Timer>();
    private Transform m_canvas;

    public bool SafeState { get; set; }

    public override void OnAwake()
    {
    }

    public override void OnStart()
    {
        GameObject canvas = GameObject.FindWithTag(CANVAS_TAG);
        m_canvas = canvas != null ? canvas.transform : null;
    }

    public void OnFixedUpdate()
    {
        GUIManagerCommon.Instance.OnFixedUpdate();

        foreach (Timer timer in m_timers.ToArray())
        {
            timer.Update(Time.fixedDeltaTime);
        }
        m_timers.RemoveAll(timer => timer.IsStopped);

        // A controller whose root went with its parent stops ticking.
        foreach (IUICtrlBase ctrl in m_ticks.ToArray())
        {
            GameObject root;
            if (!m_tickRoots.TryGetValue(ctrl, out root))
            {
                continue;
            }
            if (root == null)
            {
                RemoveTick(ctrl);
                continue;
            }
            ctrl.Tick();
        }
    }

    /// <summary>
    /// A screen of this type that is already open is destroyed first, so the new one replaces it.
    /// </summary>
    public void OpenUI<C>(UIDataBase data = null, UIPopDefinitionEnum pop = UIPopDefinitionEnum.UNDEFINED) where C : IUICtrlBase, new()
    {
        IUICtrlBase old;
        if (m_uis.TryGetValue(typeof(C), out old))
        {
            old.OnDestroy();
            RemoveUI<C>();
        }

        C ctrl = new C();
        GameObject root = UnityEngine.Object.Instantiate(Load<C>(), m_canvas, false);
        m_uis.Add(typeof(C), ctrl);
        GUIManagerCommon.Instance.UIList.Add(ctrl);
        ctrl.Attach(GetProxy(ProxyType(typeof(C))), root);
        ctrl.Open(data);
    }

    public void CloseUI<C>() where C : IUICtrlBase
    {
        IUICtrlBase ctrl;
        if (m_uis.TryGetValue(typeof(C), out ctrl))
        {
            ctrl.Close();
        }
    }

    /// <summary>
    /// Forgets the open screen of this type; its controller calls this from its own OnDestroy.
    /// </summary>
    public void RemoveUI<C>() where C : IUICtrlBase
    {
        IUICtrlBase ctrl;
        if (m_uis.TryGetValue(typeof(C), out ctrl))
        {
            m_uis.Remove(typeof(C));
            GUIManagerCommon.Instance.UIList.Remove(ctrl);
        }
    }

    /// <summary>
    /// The controller's prefab, named after its class.
    /// </summary>
    public GameObject Load<C>() where C : IUICtrlBase
    {
        return ResourceManager.Instance.LoadAsset<GameObject>(ResourceType.Prefab, typeof(C).Name);
    }

    public P GetProxy<P>() where P : UIProxyBase, new()
    {
        return (P)GetProxy(typeof(P));
    }

    public D GetUIData<P, D>() where P : UIProxyBase, new() where D : UIDataBase
    {
        return GetProxy<P>().GetUIData<D>();
    }

    public Timer CreateTimer(TimerData data)
    {
        Timer timer = new Timer(data);
        m_timers.Add(timer);
        return timer;
    }

    public void AddTick(IUICtrlBase ctrl, GameObject root)
    {
        if (!m_tickRoots.ContainsKey(ctrl))
        {
            m_ticks.Add(ctrl);
        }
        m_tickRoots[ctrl] = root;
    }

    public void RemoveTick(IUICtrlBase ctrl)
    {
        m_ticks.Remove(ctrl);
        m_tickRoots.Remove(ctrl);
    }

    private UIProxyBase GetProxy(Type type)
    {
        if (type == null)
        {
            return null;
        }
        UIProxyBase proxy;
        if (!m_proxies.TryGetValue(type, out proxy))
        {
            proxy = (UIProxyBase)Activator.CreateInstance(type);
            m_proxies.Add(type, proxy);
        }
        return proxy;
    }

    /// <summary>
    /// The P of a UICtrlBase&lt;T, P&gt; controller, or null for one without a proxy.
    /// </summary>
    private static Type ProxyType(Type ctrlType)
    {
        for (Type type = ctrlType; type != null; type = type.BaseType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(UICtrlBase<,>))
            {
                return type.GetGenericArguments()[1];
            }
        }
        return null;
    }
}
