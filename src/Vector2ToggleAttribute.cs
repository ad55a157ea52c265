using UnityEngine;

/// <summary>
/// Makes a Vector2 into a toggle.
/// </summary>
public class Vector2ToggleAttribute : PropertyAttribute{
	/// <summary>
	/// Takes no arguments; the attribute alone marks the field.
	/// </summary>
	public Vector2ToggleAttribute(){
	}
}
