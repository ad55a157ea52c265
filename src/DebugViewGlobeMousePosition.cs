/*
 * Shows the globe coordinates under the mouse by raycasting from the main camera through the
 * cursor and converting the hit point with GlobeMaths, rounded to four places; the text is empty
 * when nothing is hit.
 */
using UnityEngine;
using Utils.Debug.Views;

public class DebugViewGlobeMousePosition : DebugViewTextBase
{
	public override string viewName => "GlobeMousePosition";

	private static IDebugViewController debugViewController => GameViews.Static.debugViewController;

	protected override string debugText
	{
		get
		{
			if (Physics.Raycast(Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition), out var hitInfo))
			{
				Vector2 coordinates = GlobeMaths.WorldToCoordinates(hitInfo.point);
				return "X: " + MathX.RoundTo(coordinates.x, 4) + " Y: " + MathX.RoundTo(coordinates.y, 4);
			}
			return "";
		}
	}
}
