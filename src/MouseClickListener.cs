/*
 * Raises the named event with the clicked object and the world-space hit point when a click is
 * released on this object's collider; a null eventName turns it off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouseClickListener : MonoBehaviour
{
	public string eventName;

	private void OnMouseUpAsButton()
	{
		if (eventName != null)
		{
			Ray ray = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
			foreach (RaycastHit raycastHit in Physics.RaycastAll(ray))
			{
				if (raycastHit.transform.gameObject == gameObject)
				{
					Vector3 clickPos = ray.origin + raycastHit.distance * ray.direction;
					DynamicEvent.Raise(eventName, new Dictionary<string, object>
					{
						{
							"gameObject",
							gameObject
						},
						{
							"clickPos",
							clickPos
						}
					});
					break;
				}
			}
		}
	}
}
