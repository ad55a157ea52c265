/*
 * Looks up transforms by name from a serialised list of name/transform pairs. A dictionary is
 * rebuilt from the list on Awake and again on each GetAttachmentPoint call, so edits to the list
 * show up at once. Unknown names give null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NamedAttachmentPoints : MonoBehaviour
{
	public List<NamedAttachmentPoint> _attachmentPoints;

	private Dictionary<string, Transform> attachmentPointsDictionary;

	private void Awake()
	{
		SetupDictionaryFromListIfNecessary();
	}

	public Transform GetAttachmentPoint(string name)
	{
		SetupDictionaryFromListIfNecessary();
		if (attachmentPointsDictionary.ContainsKey(name))
		{
			return attachmentPointsDictionary[name];
		}
		return null;
	}

	private void SetupDictionaryFromListIfNecessary()
	{
		attachmentPointsDictionary = new Dictionary<string, Transform>();
		if (_attachmentPoints != null)
		{
			foreach (NamedAttachmentPoint attachmentPoint in _attachmentPoints)
			{
				// Dictionary.Add throws on a repeated name, so every name in the list must be
				// distinct.
				attachmentPointsDictionary.Add(attachmentPoint.name, attachmentPoint.attachmentPoint);
			}
		}
	}

	private void SortAttachmentPointsByName()
	{
		_attachmentPoints.Sort((NamedAttachmentPoint x, NamedAttachmentPoint y) => x.name.CompareTo(y.name));
	}
}
[Serializable]
public class NamedAttachmentPoint
{
	public string name;

	public Transform attachmentPoint;
}
