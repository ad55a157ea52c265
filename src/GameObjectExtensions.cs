using UnityEngine;

/// <summary>
/// Finds components on a GameObject by an interface they implement, or up its parent chain.
/// </summary>
public static class GameObjectExtensions
{
    public static T GetComponentWhichImplements<T>(this GameObject gameObject) where T : class
    {
        return gameObject.GetComponent<T>();
    }

    public static T[] GetComponentsWhichImplement<T>(this GameObject gameObject) where T : class
    {
        return gameObject.GetComponents<T>();
    }

    /// <summary>
    /// The T components of the object, then of each of its parents in turn.
    /// </summary>
    public static T[] GetComponentsRecursiveParents<T>(GameObject gameObject)
    {
        var found = new System.Collections.Generic.List<T>();
        for (Transform t = gameObject.transform; t != null; t = t.parent)
        {
            found.AddRange(t.GetComponents<T>());
        }
        return found.ToArray();
    }
}
