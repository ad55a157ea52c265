/*
 * Helpers over IDictionary: a read-only wrapper, lookups that fall back to a default, a diff of
 * one dictionary against a base, and an in-place merge.
 */
using System.Collections.Generic;
using Utils;

/// <summary>
/// I dictionary extensions.
/// </summary>
public static class IDictionaryExtensions
{
    public static ReadOnlyDictionary<KeyT, ValueT> AsReadOnly<KeyT, ValueT>(this IDictionary<KeyT, ValueT> thisDictionary)
    {
        return new ReadOnlyDictionary<KeyT, ValueT>(thisDictionary);
    }

    public static ValueT GetOrDefault<KeyT, ValueT>(this IDictionary<KeyT, ValueT> self, KeyT key)
    {
        return self.GetOrDefault(key, default(ValueT));
    }

    public static ValueT GetOrDefault<KeyT, ValueT>(this IDictionary<KeyT, ValueT> self, KeyT key, ValueT defaultValue)
    {
        ValueT ret;

        // A null key returns the default without reaching TryGetValue, whose Dictionary
        // implementation rejects null keys.
        if (key != null && self.TryGetValue(key, out ret))
        {
            return ret;
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Returns entries of self that are missing from the base or differ there; e.g. self {a:1, b:2}
    /// against base {a:1, b:3} gives {b:2}. Keys found only in the base are not reported.
    /// </summary>
    public static IDictionary<KeyT, ValueT> DictionaryOfAdditionsFromBase<KeyT, ValueT>(this IDictionary<KeyT, ValueT> self, IDictionary<KeyT, ValueT> baseDictionary)
    {
        var ret = new Dictionary<KeyT, ValueT>();

        foreach (var key in self.Keys)
        {
            var otherValue = baseDictionary.GetOrDefault(key);
            var val = self.GetOrDefault(key);
            var interesting = false;
            // A null base value, stored or missing, always counts as a change. For value types a
            // missing key yields default(ValueT), not null, so a self value of 0 against a missing
            // key is dropped.
            if (otherValue != null)
            {
                if (!Equals(val, otherValue))
                {
                    interesting = true;
                }
            }
            else
            {
                interesting = true;
            }
            if (interesting)
            {
                ret.Add(key, val);
            }
        }

        return ret;
    }

    public static void AddEntriesFromDictionary<KeyT, ValueT>(this IDictionary<KeyT, ValueT> self, IDictionary<KeyT, ValueT> otherDictionary)
    {
        foreach (var otherKeyVal in otherDictionary)
        {
            // The indexer overwrites keys already present, so values from otherDictionary win.
            self[otherKeyVal.Key] = otherKeyVal.Value;
        }
    }
}
