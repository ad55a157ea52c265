/*
 * Extensions over ICollection that copy, combine or read items; the combining methods build a new
 * List and leave both inputs unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// I Set extensions.
/// </summary>
public static class ISetExtensions
{
    public static ICollection<T> AsReadOnly<T>(this ICollection<T> collection)
    {
        // A collection that is already a ReadOnlySet comes back as the same instance instead of
        // being wrapped twice.
        if (! (collection is Utils.ReadOnlySet<T>))
        {
            return new Utils.ReadOnlySet<T>(collection);
        }
        else
        {
            return collection;
        }
    }

    public static IList<T> ToList<T>(this ICollection<T> collection)
    {
        return new List<T>(collection);
    }

    public static T[] ToArray<T>(this ICollection<T> collection)
    {
        var arr = new T[collection.Count];
        collection.CopyTo(arr, 0);
        return arr;
    }

    public static ICollection<T> CopyShallow<T>(this ICollection<T> collection)
    {
        return new List<T>(collection);
    }

    /// <summary>
    /// Keeps duplicates: {1, 2} and {2} give {1, 2, 2}.
    /// </summary>
    public static ICollection<T> Concat<T>(this ICollection<T> lhs, ICollection<T> rhs)
    {
        var ret = lhs.CopyShallow();
        foreach (var item in rhs)
        {
            ret.Add(item);
        }
        return ret;
    }

    public static ICollection<T> Union<T>(this ICollection<T> lhs, ICollection<T> rhs)
    {
        var ret = lhs.CopyShallow();
        foreach (var item in rhs)
        {
            // Only lhs is checked, so repeats inside rhs are all added: lhs {1} with rhs {2, 2}
            // gives {1, 2, 2}.
            if (!lhs.Contains(item))
            {
                // If item already exists in lhs, then we don't add it
                ret.Add(item);
            }
        }
        return ret;
    }

    public static T GetRandomItem<T>(this ICollection<T> self)
    {
        int count = self.Count;
        int i = Utils.Random.RandomInt(0, count);
        // Copies the whole collection into a new list on each call in order to index it.
        return self.ToList()[i];
    }

    public static T First<T>(this ICollection<T> self) 
    {
        var enumerator = self.GetEnumerator();
        if (enumerator.MoveNext())
        {
            return enumerator.Current;
        }
        else
        {
            // An empty collection throws here rather than returning a default; FirstOrDefault
            // below is the non-throwing form.
            throw new System.IndexOutOfRangeException();
        }
    }

    public static T FirstOrDefault<T>(this ICollection<T> self) 
    {
        var enumerator = self.GetEnumerator();
        if (enumerator.MoveNext())
        {
            return enumerator.Current;
        }
        else
        {
            return default(T);
        }
    }
}
