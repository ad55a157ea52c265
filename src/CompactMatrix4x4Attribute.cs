/*
 * Inspector attribute that carries a single IsAffine flag, false unless true is passed.
 */
using UnityEngine;

public class CompactMatrix4x4Attribute : PropertyAttribute{	
	public readonly bool IsAffine;
      public CompactMatrix4x4Attribute(bool affin=false){
		IsAffine = affin;
	}


}
