using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// IList extensions.
/// </summary>
public static class IListExtensions
{
    /// <summary>
    /// A read-only view of the list.
    /// </summary>
    public static IList<T> AsReadOnly<T>(this IList<T> list)
    {
        return new ReadOnlyCollection<T>(list);
    }
}
