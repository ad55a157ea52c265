/*
 * Rejects every canvas raycast, so UI pointer events pass through this object's graphics.
 */
using UnityEngine;

public class IgnoreRaycasts : MonoBehaviour, ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		return false;
	}
}
