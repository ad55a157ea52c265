using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stacks this object's active child RectTransforms in a row or column every frame, with
/// spacingBetweenChildren between them, centred on zero. It then resizes this RectTransform along
/// that axis to the stack's total length. Update measures each child's sizeDelta and walks a
/// running start position through them, placing each child. It writes the total size last. The
/// children property supplies the list and reuses a cached copy while the active children are
/// unchanged. Horizontal stacks run left to right and vertical ones top to bottom.
/// </summary>
public class ScrollElementLayoutAutomator : MonoBehaviour {
    public enum Direction { Horizontal, Vertical }
    public Direction direction = Direction.Horizontal;
    public float spacingBetweenChildren = 0;
    
    void Awake()
    {

    }

	void Update ()
    {
        // The property is read once into a local, because each read may rebuild the list.
        var children = this.children;
        int numChildren = children.Count;
	    if (numChildren > 0)
	    {
            List<float> sizeOfChildren = new List<float>(numChildren);
	        foreach (var childTrans in children)
	        {
	            sizeOfChildren.Add(GetSizeInDirection(childTrans));
	        }

	        // Spacing is counted only between children: sizes 100, 50 and 50 with spacing 10 give
	        // 200 + 2 × 10 = 220, so minPos starts at -110.
	        float totalSizeInDirection = sizeOfChildren.Sum() + (numChildren - 1) * spacingBetweenChildren;
	        float minPos = -0.5f * totalSizeInDirection;
	        for (int i = 0; i < numChildren; ++i)
	        {
	            var childTrans = children[i];
                float sizeOfChild = sizeOfChildren[i];
	            // In the example, the slots start at -110, 0 and 60, giving horizontal centres of
	            // -60, 25 and 85.
	            SetMinPosInDirection(childTrans, minPos);
	            minPos += sizeOfChild + spacingBetweenChildren;
            }
            // This assumes this GameObject has a RectTransform, because UpdateSizeDeltaInDirection
            // casts transform to one.
            UpdateSizeDeltaInDirection(totalSizeInDirection);
	    }
    }
    
    /// <summary>
    /// This reads sizeDelta, which equals the child's real size only when its anchors coincide.
    /// </summary>
    private float GetSizeInDirection(RectTransform childTrans)
    {
        switch(direction)
        {
            case Direction.Horizontal: return childTrans.sizeDelta.x;
            case Direction.Vertical:   return childTrans.sizeDelta.y;
            default:                   return 0;
        }
    }

    private void SetMinPosInDirection(RectTransform childTrans, float minPos)
    {
        var anchoredPosition = childTrans.anchoredPosition;
        switch (direction)
        {
            case Direction.Horizontal:
                // anchoredPosition places the child's pivot, so adding half the size centres the
                // child in its slot when its pivot is in the middle.
                anchoredPosition.x = minPos + 0.5f * childTrans.sizeDelta.x;
                break;
            case Direction.Vertical:
                // Negating y puts the first child at the top. In the example the vertical centres
                // are 60, -25 and -85.
                anchoredPosition.y = -minPos - 0.5f * childTrans.sizeDelta.y;
                break;
        }
        childTrans.anchoredPosition = anchoredPosition;
    }
    
    private void UpdateSizeDeltaInDirection(float totalSizeInDirection)
    {
        var trans     = transform as RectTransform;
        var sizeDelta = trans.sizeDelta;
        switch (direction)
        {
            case Direction.Horizontal:
                sizeDelta.x = totalSizeInDirection;
                break;
            case Direction.Vertical:
                sizeDelta.y = totalSizeInDirection;
                break;
        }
        trans.sizeDelta = sizeDelta;
    }
    
    private IList<RectTransform> _children = new List<RectTransform>();
    /// <summary>
    /// The cache is reused only when the counts match and it holds exactly the active children, in
    /// the same order. If any child is inactive the counts differ, so the list is rebuilt on every
    /// call.
    /// </summary>
    private IList<RectTransform> children
    {
        get
        {
            var trans = gameObject.transform;
            if (trans.childCount == _children.Count)
            {
                bool childrenTransformsUnchanged = true;
                int i = 0;
                // Only active children are compared, in order. i counts the matches, so the check
                // after the loop confirms every cached entry was matched.
                foreach (Transform child in trans)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        if (_children[i] != child)
                        {
                            childrenTransformsUnchanged = false;
                            break;
                        }
                        i++;
                    }
                }
                if (childrenTransformsUnchanged && i == _children.Count)
                {
                    return _children;
                }
            }

            _children.Clear();
            foreach (Transform child in trans)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    _children.Add(child as RectTransform);
                }
            }

            return _children;
        }
    }
}
