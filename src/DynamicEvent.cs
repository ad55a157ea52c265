using System;
using System.Collections.Generic;

/// <summary>
/// Events raised and listened to by name. Listeners are called on the raising thread.
/// </summary>
public static class DynamicEvent
{
    /// <summary>
    /// The name of the raised event and its data, null when raised without data.
    /// </summary>
    public class Args : EventArgs
    {
        public Args(string name, IDictionary<string, object> data)
        {
            this.name = name;
            this.data = data;
        }

        public string name { get; }
        public IDictionary<string, object> data { get; }
    }

    private static readonly Dictionary<string, EventHandler<Args>> _listeners = new Dictionary<string, EventHandler<Args>>();

    public static void AddListener(string name, EventHandler<Args> listener)
    {
        lock (_listeners)
        {
            _listeners.TryGetValue(name, out EventHandler<Args> existing);
            _listeners[name] = existing + listener;
        }
    }

    public static void RemoveListener(string name, EventHandler<Args> listener)
    {
        lock (_listeners)
        {
            if (_listeners.TryGetValue(name, out EventHandler<Args> existing))
            {
                _listeners[name] = existing - listener;
            }
        }
    }

    public static void Raise(string name)
    {
        Raise(name, null);
    }

    public static void Raise(string name, IDictionary<string, object> data)
    {
        EventHandler<Args> listeners;
        lock (_listeners)
        {
            _listeners.TryGetValue(name, out listeners);
        }
        listeners?.Invoke(null, new Args(name, data));
    }
}
