/*
 * Parameterless inspector marker attribute with no data, so only its presence on a field matters.
 */
using UnityEngine;

public class DisableAttribute : PropertyAttribute{

	public DisableAttribute(){
	
	}
}
