/*
 * Extension method giving how far a ScrollRect's content can scroll on each axis: the content size
 * minus the ScrollRect's own rect size.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectX
{    
    public static Vector2 GetScrollableDistance(this ScrollRect scrollRect)
    {
        var contentSize = scrollRect.content.rect.size;
        var viewSize    = (scrollRect.transform as RectTransform).rect.size;
        var diff        = contentSize - viewSize;
        // Content 800×300 in a 400×400 rect gives (400, 0), because an axis where the content is
        // smaller has nothing to scroll.
        diff.x = Mathf.Max(diff.x, 0);
        diff.y = Mathf.Max(diff.y, 0);
        return diff;
    } 
}
