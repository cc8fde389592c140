using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide events keyed by the strings in the Events namespace. Delivery is synchronous and in
/// the order the handlers were added; a key can have any number of handlers. A handler may add,
/// remove or trigger events: handlers added during a trigger get the next one, and a handler
/// removed during a trigger is not called any more. Removing a handler that is not registered does
/// nothing. A handler whose argument types do not match the trigger is skipped with an error log.
/// </summary>
public static class EventDispatcher
{
    // Not readonly, so a host that resets static state for a fresh game can replace it.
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
        foreach (Delegate d in Snapshot(key))
        {
            if (!StillRegistered(key, d))
                continue;
            Action a = d as Action;
            if (a != null)
                a();
            else
                Mismatch(key, d);
        }
    }

    public static void Trigger<T>(string key, T arg)
    {
        foreach (Delegate d in Snapshot(key))
        {
            if (!StillRegistered(key, d))
                continue;
            Action<T> a = d as Action<T>;
            if (a != null)
                a(arg);
            else
                Mismatch(key, d);
        }
    }

    public static void Trigger<T1, T2>(string key, T1 arg1, T2 arg2)
    {
        foreach (Delegate d in Snapshot(key))
        {
            if (!StillRegistered(key, d))
                continue;
            Action<T1, T2> a = d as Action<T1, T2>;
            if (a != null)
                a(arg1, arg2);
            else
                Mismatch(key, d);
        }
    }

    public static void Trigger<T1, T2, T3>(string key, T1 arg1, T2 arg2, T3 arg3)
    {
        foreach (Delegate d in Snapshot(key))
        {
            if (!StillRegistered(key, d))
                continue;
            Action<T1, T2, T3> a = d as Action<T1, T2, T3>;
            if (a != null)
                a(arg1, arg2, arg3);
            else
                Mismatch(key, d);
        }
    }

    private static void AddDelegate(string key, Delegate handler)
    {
        if (key == null || handler == null)
            return;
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
        if (key == null || handler == null)
            return;
        List<Delegate> list;
        if (!Table.TryGetValue(key, out list))
            return;
        // The latest registration of an equal delegate (same method and target) goes first.
        int index = list.LastIndexOf(handler);
        if (index >= 0)
            list.RemoveAt(index);
        if (list.Count == 0)
            Table.Remove(key);
    }

    private static Delegate[] Snapshot(string key)
    {
        List<Delegate> list;
        if (key == null || !Table.TryGetValue(key, out list))
            return new Delegate[0];
        return list.ToArray();
    }

    private static bool StillRegistered(string key, Delegate d)
    {
        List<Delegate> list;
        return Table.TryGetValue(key, out list) && list.Contains(d);
    }

    private static void Mismatch(string key, Delegate d)
    {
        Debug.LogError("EventDispatcher: handler " + d.Method.Name + " of " + key + " does not take these arguments");
    }
}
