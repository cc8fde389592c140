using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events keyed by the strings in the Events namespace. Delivery is synchronous and in
/// the order the handlers were added; a key can have any number of handlers. A handler may add,
/// remove or trigger events: handlers added during a trigger get the next one, and a handler
/// removed during a trigger is not called any more. Removing a handler that is not registered does
/// nothing.
/// </summary>
public static class EventDispatcher
{
    // A host that resets static state for a fresh game leaves this null; the property makes it again.
    private static Dictionary<string, List<Delegate>> table = new Dictionary<string, List<Delegate>>();

    private static Dictionary<string, List<Delegate>> Table
    {
        get
        {
            if (table == null)
                table = new Dictionary<string, List<Delegate>>();
            return table;
        }
    }

    public static void Add(string key, Action handler) { AddDelegate(key, handler); }
    public static void Add<T>(string key, Action<T> handler) { AddDelegate(key, handler); }
    public static void Add<T1, T2>(string key, Action<T1, T2> handler) { AddDelegate(key, handler); }
    public static void Add<T1, T2, T3>(string key, Action<T1, T2, T3> handler) { AddDelegate(key, handler); }

    public static void Remove(string key, Action handler) { RemoveDelegate(key, handler); }
    public static void Remove<T>(string key, Action<T> handler) { RemoveDelegate(key, handler); }
    public static void Remove<T1, T2>(string key, Action<T1, T2> handler) { RemoveDelegate(key, handler); }
    public static void Remove<T1, T2, T3>(string key, Action<T1, T2, T3> handler) { RemoveDelegate(key, handler); }

    public static void Trigger(string key)
    {
        Dispatch(key, d => ((Action)d)());
    }

    public static void Trigger<T>(string key, T arg)
    {
        Dispatch(key, d => ((Action<T>)d)(arg));
    }

    public static void Trigger<T1, T2>(string key, T1 arg1, T2 arg2)
    {
        Dispatch(key, d => ((Action<T1, T2>)d)(arg1, arg2));
    }

    public static void Trigger<T1, T2, T3>(string key, T1 arg1, T2 arg2, T3 arg3)
    {
        Dispatch(key, d => ((Action<T1, T2, T3>)d)(arg1, arg2, arg3));
    }

    private static void AddDelegate(string key, Delegate handler)
    {
        List<Delegate> list;
        if (!Table.TryGetValue(key, out list))
        {
            list = new List<Delegate>();
            Table.Add(key, list);
        }
        list.Add(handler);
    }

    private static void RemoveDelegate(string key, Delegate handler)
    {
        List<Delegate> list;
        if (!Table.TryGetValue(key, out list))
            return;
        // The latest registration of an equal delegate (same method and target) goes first.
        int index = list.LastIndexOf(handler);
        if (index >= 0)
            list.RemoveAt(index);
    }

    /// <summary>
    /// Calls each handler registered when the trigger starts and still registered when its turn comes.
    /// </summary>
    private static void Dispatch(string key, Action<Delegate> call)
    {
        List<Delegate> list;
        if (!Table.TryGetValue(key, out list))
            return;
        foreach (Delegate d in list.ToArray())
        {
            if (list.Contains(d))
                call(d);
        }
    }
}
