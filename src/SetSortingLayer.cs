/*
 * Moves this object's MeshRenderer to the named sorting layer at Awake; an empty name leaves it
 * unchanged.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	public string sortingLayerName = "";

	private void Awake()
	{
		if (!string.IsNullOrEmpty(sortingLayerName))
		{
			GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
		}
	}
}
