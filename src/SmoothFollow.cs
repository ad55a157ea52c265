using UnityEngine;

/// <summary>
/// Each frame, places this object at the target's pose, treating its own local values as offsets.
/// It defaults to the parent when no target is set.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public GameObject target;

	public void Reset()
	{
		CheckTarget();
	}

	public void OnValidate()
	{
		CheckTarget();
	}

	private void CheckTarget()
	{
		if (target == null)
		{
			target = ((base.transform.parent != null) ? base.transform.parent.gameObject : null);
		}
	}

	public void LateUpdate()
	{
		if (!(target == null))
		{
			base.transform.position = target.transform.position + base.transform.localPosition;
			base.transform.rotation = target.transform.rotation * base.transform.localRotation;
			// Scale is multiplied component by component.
			base.transform.localScale = new Vector3(target.transform.localScale.x * base.transform.localScale.x, target.transform.localScale.y * base.transform.localScale.y, target.transform.localScale.z * base.transform.localScale.z);
		}
	}
}
