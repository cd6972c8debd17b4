using System;
using System.Collections.Generic;

/// <summary>
/// Static message bus keyed by the MessageTypes strings. Broadcast calls every listener at once,
/// in the order they were added; the listeners outlive scene loads until RemoveAllListener.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    internal static void AddHandler(string eventType, Delegate handler)
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        eventTable[eventType] = Delegate.Combine(d, handler);
    }

    internal static T GetHandler<T>(string eventType) where T : class
    {
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        return d as T;
    }

    public static void AddListener(string eventType, Action handler)
    {
        AddHandler(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        Action callback = GetHandler<Action>(eventType);
        if (null != callback)
        {
            callback();
        }
    }

    /// <summary>
    /// Drops the listeners of every message, of any arity.
    /// </summary>
    public static void RemoveAllListener()
    {
        eventTable.Clear();
    }
}

/// <summary>
/// The two-argument messages (GameOver, AgentDie, PlayerDie) on the same bus.
/// </summary>
public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler)
    {
        Messenger.AddHandler(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Messenger.GetHandler<Action<T, U>>(eventType);
        if (null != callback)
        {
            callback(arg1, arg2);
        }
    }
}
