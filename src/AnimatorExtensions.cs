using System;
using UnityEngine;

/// <summary>
/// Animator Extensions
///
/// Simple extensions for Unity's Animator functionality.
/// </summary>
public static class AnimatorExtensions
{	
	/// <summary>
	/// Gets a named parameters type.
	/// </summary>
	/// <returns>The parameter type.</returns>
	/// <param name="self">Instance.</param>
	/// <param name="name">Name.</param>
	public static AnimatorControllerParameterType GetParameterType(this Animator self, string name)
	{
		// Linear scan of the controller's parameters on every call. Returns the first parameter
		// whose name matches.
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			if (parameter.name == name)
			{
				return parameter.type;
			}
		}
		
		// Throws rather than returning a value, because every enum value is a real parameter type
		// and none could mean "missing".
		throw new ArgumentException("Animator does not support requested parameter", "name");
	}
	
	/// <summary>
	/// Gets a named parameters type.
	/// </summary>
	/// <returns>The parameter type.</returns>
	/// <param name="self">Instance to check.</param>
	/// <param name="name">hashed name of parameter</param>
	public static AnimatorControllerParameterType GetParameterType(this Animator self, int nameHash)
	{
		// Same lookup keyed by name hash, for callers that already hold the Animator.StringToHash
		// result.
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			if (parameter.nameHash == nameHash)
			{
				return parameter.type;
			}
		}
		
		throw new ArgumentException("Animator does not support requested parameter", "name");
	}
	
	/// <summary>
	/// Does the named parameter exist on this animator.
	/// </summary>
	/// <returns><c>true</c> if has parameter the specified self name; otherwise, <c>false</c>.</returns>
	/// <param name="self">Instance to check.</param>
	/// <param name="name">Name of parameter to look for.</param>
	public static bool HasParameter(this Animator self, string name)
	{
		// Returns false on no match instead of throwing, so this can guard GetParameterType.
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			if (parameter.name == name)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Does the named parameter exist on the animator
	/// </summary>
	/// <returns><c>true</c> if has parameter the specified self name; otherwise, <c>false</c>.</returns>
	/// <param name="self">Instance to check.</param>
	/// <param name="name">hashed name of parameter</param>
	public static bool HasParameter(this Animator self, int nameHash)
	{
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			if (parameter.nameHash == nameHash)
			{
				return true;
			}
		}
		
		return false;
	}

	public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
	{
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			// Name and type must both match. A parameter with the right name but another type
			// gives false.
			if (parameter.type == type && parameter.name == name)
			{
				return true;
			}
		}
		
		return false;
	}

	public static bool HasParameterOfType(this Animator self, int nameHash, AnimatorControllerParameterType type) 
	{
		foreach (AnimatorControllerParameter parameter in self.parameters)
		{
			if (parameter.type == type && parameter.nameHash == nameHash)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Are all the animations finished on all layers in the animator.
	/// </summary>
	/// <returns><c>true</c>, if all animations finished on all layers, <c>false</c> otherwise.</returns>
	/// <param name="animator">Instance.</param>
	public static bool AreAllAnimationsFinishedOnAllLayers(this Animator self) 
	{
		//walk all the animator layers, return false as soon as one has not finished animating
		for (var layer = 0; layer < self.layerCount; layer++)
		{
			// Stops at the first unfinished layer. A layer counts as finished once its current
			// state's normalizedTime reaches 1. For a looping state that value keeps rising past
			// 1, so it reads as finished after its first loop.
			if (!self.AreAllAnimationsFinishedOnLayer(layer))
			{
				return false;
			}
		}
		
		// With layerCount 0 the loop never runs, so an animator with no layers counts as finished.
		return true;
	}
	
	/// <summary>
	/// Are all the animations finished on the layer in the animator.
	/// </summary>
	/// <returns><c>true</c>, if all animations finished on layer, <c>false</c> otherwise.</returns>
	/// <param name="animator">Instance.</param>
	/// <param name="layerIndex">Layer index.</param>
	public static bool AreAllAnimationsFinishedOnLayer(this Animator self, int layerIndex)
	{
		//we check normalized time as a float because all animations are to have been completed is when normalizedTime says they are finished
		return self.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime >= 1f;
	}
}
