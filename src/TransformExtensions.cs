using UnityEngine;

/// <summary>
/// Transform extensions.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Parents the transform and keeps its local position, rotation and scale.
    /// </summary>
    public static void SetParentKeepingLocalTransform(this Transform transform, Transform parent)
    {
        transform.SetParent(parent, false);
    }
}
