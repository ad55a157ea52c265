/*
 * Re-applies a chosen sibling position to this transform every frame. The object stays first,
 * last, at a fixed index, or at a fraction of its parent's child count, even as siblings change.
 */
using UnityEngine;

public class EnforceChildIndex : MonoBehaviour
{
	public enum SetChildIndexMode
	{
		First, Last, Index, Fraction
	}

	public SetChildIndexMode mode;
	/// <summary>
	/// index is used only in Index mode, and fraction only in Fraction mode.
	/// </summary>
	public int index;
	[Range(0, 1)]
	public float fraction;

	/// <summary>
	/// Running in LateUpdate applies the position after the frame's Update calls have reordered
	/// siblings.
	/// </summary>
	void LateUpdate()
	{
		RefreshChildIndex();
	}

	private void RefreshChildIndex()
	{
		switch (mode)
		{
			case SetChildIndexMode.First:
				transform.SetAsFirstSibling();
				break;
			case SetChildIndexMode.Last:
				transform.SetAsLastSibling();
				break;
			case SetChildIndexMode.Index:
				transform.SetSiblingIndex(index);
				break;
			case SetChildIndexMode.Fraction:
				// Uses the parent's child count, since the index counts siblings: fraction 0.5 with
				// 4 siblings gives index 1.
				transform.SetSiblingIndex(Mathf.RoundToInt((fraction * transform.parent.childCount) - 1));
				break;
		}
	}
}
