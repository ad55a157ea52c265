/*
 * Attribute with a public selectedValue field and an enabledOnly flag that is true by default.
 * SceneNameExample applies it to two string fields, once with each flag value.
 */
using UnityEngine;

public class SceneNameAttribute : PropertyAttribute{

	public int selectedValue;
	public bool enabledOnly = true;
	public SceneNameAttribute(bool enabledOnly = true){
		this.enabledOnly = enabledOnly;
	}
}


public class SceneNameExample : MonoBehaviour
{
	[SceneNameAttribute(true)]
	public string sceneName;
	[SceneNameAttribute(false)]
	public string sceneName2;
}
