/*
 * Inspector attribute that stores the System.Type passed to it in a read-only BaseType property.
 */
using UnityEngine;

public class DropdownSubtypesOfAttribute : PropertyAttribute {
	public DropdownSubtypesOfAttribute(System.Type baseType){
		BaseType = baseType;
	} 
	public System.Type BaseType { get; private set; }
}
