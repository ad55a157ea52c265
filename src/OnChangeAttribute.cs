/*
 * Inspector attribute storing callback names passed as params strings. With no arguments it gets
 * an empty array.
 */
using UnityEngine;

public class OnChangeAttribute : PropertyAttribute
{
	public string[] callbackNames;

	public OnChangeAttribute(params string[] callbackNames)
	{
		this.callbackNames = callbackNames;
	}
}
