using UnityEngine;

/// <summary>
/// Component extensions.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// Is called to extend a component get a component that implements the requested interface.
	/// </summary>
	/// <returns>The component which implements interface.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="InterfaceType">The 1st type parameter of the Requested implementing interface.</typeparam>
	public static InterfaceType GetComponentWhichImplements<InterfaceType>(this MonoBehaviour component) where InterfaceType : class
	{
		// Searches only this component's own GameObject. Typed on MonoBehaviour, so only script
		// components get this extension.
		return component.gameObject.GetComponentWhichImplements<InterfaceType>();
	}

	/// <summary>
	/// Is called to extend a component to get components that implement the requested interface.
	/// </summary>
	/// <returns>The components which implement interface.</returns>
	/// <param name="component">Component.</param>
	/// <typeparam name="InterfaceType">The 1st type parameter of the Requested implementing interface.</typeparam>
	public static InterfaceType[] GetComponentsWhichImplement<InterfaceType>(this MonoBehaviour component) where InterfaceType : class
	{
		// Same search, returning every match on the GameObject rather than the first.
		return component.gameObject.GetComponentsWhichImplement<InterfaceType>();
	}
}
