// Stand-in for the Messenger script (a static event hub keyed by name; the original is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Keeps one combined delegate per event name, and every listener of a name must share one delegate
/// type or Add and Remove throw. Broadcast does nothing for an unknown name and throws when the
/// listeners' type differs from the broadcaster's. Remove drops the name once its last listener
/// goes. BroadcastDynamic calls the listeners by reflection and rethrows a listener's exception
/// unwrapped, with its stack trace kept.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        Action callback = Listeners<Action>(eventType);
        if (callback != null) callback();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Action<T> callback = Listeners<Action<T>>(eventType);
        if (callback != null) callback(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Listeners<Action<T, U>>(eventType);
        if (callback != null) callback(arg1, arg2);
    }

    // Removes every listener of every event.
    public static void Cleanup()
    {
        eventTable.Clear();
    }

    // Stand-in only: the parameter types of the listeners of an event (null if it has none).
    public static Type[] ParameterTypes(string eventName)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventName, out d)) return null;
        Type type = d.GetType();
        return type.IsGenericType ? type.GetGenericArguments() : Type.EmptyTypes;
    }

    // Stand-in only: a broadcast with arguments already turned into the listeners' types.
    public static void BroadcastDynamic(string eventName, object[] args)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventName, out d)) return;
        try
        {
            d.DynamicInvoke(args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            if (d.GetType() != handler.GetType())
            {
                throw new InvalidOperationException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}",
                    eventType, d.GetType().Name, handler.GetType().Name));
            }
            eventTable[eventType] = Delegate.Combine(d, handler);
        }
        else
        {
            eventTable[eventType] = handler;
        }
    }

    static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            throw new InvalidOperationException(string.Format("Attempting to remove listener for type {0} but Messenger doesn't know about this event type.", eventType));
        }
        if (d.GetType() != handler.GetType())
        {
            throw new InvalidOperationException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}",
                eventType, d.GetType().Name, handler.GetType().Name));
        }
        d = Delegate.Remove(d, handler);
        if (d == null) eventTable.Remove(eventType);
        else eventTable[eventType] = d;
    }

    static T Listeners<T>(string eventType) where T : class
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d)) return null;
        T callback = d as T;
        if (callback == null)
        {
            throw new InvalidOperationException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster ({1}).", eventType, d.GetType().Name));
        }
        return callback;
    }
}
