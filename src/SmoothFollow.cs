using UnityEngine;

/// <summary>
/// Each frame, places this object at the target's pose, treating its own local values at Start
/// as offsets. It defaults to the parent when no target is set.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public GameObject target;

	private Vector3 _positionOffset;

	private Quaternion _rotationOffset;

	private Vector3 _scaleOffset;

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
			target = ((transform.parent != null) ? transform.parent.gameObject : null);
		}
	}

	/// <summary>
	/// The local values are read once, before LateUpdate first overwrites them.
	/// </summary>
	public void Start()
	{
		_positionOffset = transform.localPosition;
		_rotationOffset = transform.localRotation;
		_scaleOffset = transform.localScale;
	}

	public void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.transform.position + _positionOffset;
			transform.rotation = target.transform.rotation * _rotationOffset;
			// Scale is multiplied component by component.
			transform.localScale = new Vector3(target.transform.localScale.x * _scaleOffset.x, target.transform.localScale.y * _scaleOffset.y, target.transform.localScale.z * _scaleOffset.z);
		}
	}
}
