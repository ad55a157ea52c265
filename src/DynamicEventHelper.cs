/*
 * Keeps each name and handler pair it hands to DynamicEvent.AddListener, so that
 * RemoveAllListeners can later take off just those pairs in one call.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Adds DynamicEvent listeners and removes exactly those it added.
/// </summary>
public class DynamicEventHelper
{
    /// <summary>
    /// One entry per AddListener call, in call order, so adding the same pair twice stores it twice
    /// and it is removed twice.
    /// </summary>
    private readonly List<KeyValuePair<string, EventHandler<DynamicEvent.Args>>> _added = new List<KeyValuePair<string, EventHandler<DynamicEvent.Args>>>();

    public void AddListener(string name, EventHandler<DynamicEvent.Args> handler)
    {
        DynamicEvent.AddListener(name, handler);
        _added.Add(new KeyValuePair<string, EventHandler<DynamicEvent.Args>>(name, handler));
    }

    public void AddListeners(IEnumerable<string> names, EventHandler<DynamicEvent.Args> handler)
    {
        foreach (string name in names)
        {
            AddListener(name, handler);
        }
    }

    public void RemoveAllListeners()
    {
        foreach (var listener in _added)
        {
            DynamicEvent.RemoveListener(listener.Key, listener.Value);
        }
        // After clearing, a second call removes nothing until new listeners are added.
        _added.Clear();
    }
}
