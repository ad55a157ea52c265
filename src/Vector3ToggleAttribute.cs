using UnityEngine;

/// <summary>
/// Makes a Vector3 into a toggle.
/// </summary>
public class Vector3ToggleAttribute : PropertyAttribute{
	/// <summary>
	/// Takes no arguments, just like the Vector2 version.
	/// </summary>
	public Vector3ToggleAttribute(){
	}
}
