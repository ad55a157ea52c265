/*
 * Attribute that attaches a display label to a field or to enum members. EnumLabelExample applies
 * it to an enum field and to each of that enum's values.
 */
using UnityEngine;

[System.AttributeUsage(
	System.AttributeTargets.Field |
	System.AttributeTargets.Enum)
]
public class EnumLabelAttribute : PropertyAttribute
{
	public string label;

	public EnumLabelAttribute(string label)
	{
		this.label = label;
	}
}

public class EnumLabelExample : MonoBehaviour
{
	[EnumLabel("例")]
	public Example test;

	public enum Example
	{
		[EnumLabel("High!")]
		HIGH,
		[EnumLabel("その２")]
		LOW,
	}
}
