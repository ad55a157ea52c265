using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads every ScriptableObject of type T under a Resources path into a dictionary keyed by asset
/// name.
/// </summary>
public static class ResourceX
{
	public static IDictionary<string, T> LoadAll<T>(string location) where T : ScriptableObject
	{
		var assetArray = Resources.LoadAll<T>(location);
		Dictionary<string, T> assets = new Dictionary<string, T>();
		foreach (var asset in assetArray)
		{
			// Dictionary.Add throws ArgumentException if two loaded assets share a name.
			assets.Add(asset.name, asset);            
		}
		return assets;
	}
}
