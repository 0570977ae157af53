/*
 * Maps each SideColor to the prefab drawn for it; FindPrefab returns the first matching entry's
 * prefab, or null when none matches.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "ColorMap")]
public class ColorMap : ScriptableObject
{
	public ColorMapEntry[] Colors;

	public GameObject FindPrefab(SideColor color)
	{
		foreach (ColorMapEntry entry in Colors)
		{
			if (entry.Color == color)
			{
				return entry.Prefab;
			}
		}

		return null;
	}
}

[Serializable]
public class ColorMapEntry
{
	public SideColor Color;

	public GameObject Prefab;
}
