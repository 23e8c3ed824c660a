/*
 * Keeps one ordered list of handlers per event name, whatever their arity. Notify sends only to
 * the handlers whose delegate type matches its own overload and type arguments; others under the
 * same name are skipped. Handlers run in the order they were added, and a name with no handlers is
 * a no-op.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name. A notification reaches the listeners whose argument types match it, in the
/// order they were added.
/// </summary>
public static class EventDispatcher
{
    /// <summary>
    /// One list per name may mix Action, Action&lt;T&gt; and Action&lt;T1, T2&gt; entries.
    /// </summary>
    private static Dictionary<string, List<Delegate>> s_listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string key, Action handler)
    {
        Add(key, handler);
    }

    public static void AddListener<T>(string key, Action<T> handler)
    {
        Add(key, handler);
    }

    public static void AddListener<T1, T2>(string key, Action<T1, T2> handler)
    {
        Add(key, handler);
    }

    /// <summary>
    /// Removes only the first equal delegate, so a handler added twice still runs once after one
    /// removal. An emptied list stays in the dictionary.
    /// </summary>
    public static void RemoveListener(string key, Delegate handler)
    {
        List<Delegate> list;
        if (s_listeners.TryGetValue(key, out list))
        {
            list.Remove(handler);
        }
    }

    public static void Notify(string key)
    {
        // A Notify<int> does not reach an Action<string> under the same name; the type test in
        // Listeners filters it out.
        foreach (Action handler in Listeners<Action>(key))
        {
            handler();
        }
    }

    public static void Notify<T>(string key, T arg)
    {
        foreach (Action<T> handler in Listeners<Action<T>>(key))
        {
            handler(arg);
        }
    }

    public static void Notify<T1, T2>(string key, T1 arg1, T2 arg2)
    {
        foreach (Action<T1, T2> handler in Listeners<Action<T1, T2>>(key))
        {
            handler(arg1, arg2);
        }
    }

    private static void Add(string key, Delegate handler)
    {
        List<Delegate> list;
        if (!s_listeners.TryGetValue(key, out list))
        {
            list = new List<Delegate>();
            s_listeners.Add(key, list);
        }
        list.Add(handler);
    }

    /// <summary>
    /// A copy, so a listener may add or remove listeners while it is being notified.
    /// </summary>
    private static List<D> Listeners<D>(string key) where D : class
    {
        List<D> ret = new List<D>();
        List<Delegate> list;
        if (s_listeners.TryGetValue(key, out list))
        {
            foreach (Delegate handler in list)
            {
                // The type test is what lets handlers of different arities share one name.
                if (handler is D typed)
                {
                    ret.Add(typed);
                }
            }
        }
        return ret;
    }
}
