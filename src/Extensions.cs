/*
 * Gathers general helpers: a list for-each, in-place null removal, a vector conversion, a child
 * search by name, a random point inside bounds, and compact number text with unit suffixes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	public static string[] StringUnits = new string[41]
	{
		string.Empty, "k", "m", "b", "t", "q", "Q", "u", "U", "s",
		"S", "p", "P", "o", "O", "n", "N", "d", "D", "g",
		"G", "h", "H", "l", "L", "i", "I", "j", "J", "n",
		"N", "c", "C", "x", "X", "w", "W", "y", "Y", "z",
		"Z"
	};

	public static void Map<T>(this List<T> list, Action<T> action)
	{
		foreach (T item in list)
		{
			action(item);
		}
	}

	public static Vector2 ToVector2(this Vector3 vec)
	{
		return new Vector2(vec.x, vec.y);
	}

	public static GameObject BetterFind(string parent, string name)
	{
		GameObject parentObject = GameObject.Find(parent);
		if (parentObject == null)
		{
			return null;
		}
		// The Transform found here is the parent's own, and enumerating it yields only its direct
		// children, so deeper descendants are not compared.
		foreach (Transform child in parentObject.GetComponentInChildren<Transform>(includeInactive: true))
		{
			if (child.gameObject.name == name)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public static void ClearNull<T>(this List<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == null)
			{
				list.RemoveAt(i);
				// Stepping back checks the element that moved into slot i after the removal.
				i--;
			}
		}
	}

	public static Vector2 GetRandomPosition(this Bounds bounds, float thickness)
	{
		// Halving the thickness pulls each side in by half of it, so an object of that width stays
		// inside.
		thickness /= 2f;
		return new Vector2(UnityEngine.Random.Range(bounds.min.x + thickness, bounds.max.x - thickness), UnityEngine.Random.Range(bounds.min.y + thickness, bounds.max.y - thickness));
	}

	public static string GetNewIndex(int index)
	{
		// Two letters from the overflow index, for example 27 gives "bb".
		return ((char)('a' + index / 26)).ToString() + (char)('a' + index % 26);
	}

	public static string ToShortString(this double value)
	{
		if (value < 1.0)
		{
			return "0";
		}
		string text = value.ToString("#");
		if (text == "Infinity")
		{
			return "Inf";
		}
		int length = text.Length;
		if (text.Length > 3)
		{
			string shortText = text.Substring(0, 3);
			// Example: 1234567 has 7 digits, so "123" gets a dot after 7%3 = 1 digit and unit
			// index (7-1)/3 = 2, which gives "1.23m". 123456 gives "123k" with no dot.
			int dotIndex = length % 3;
			if (dotIndex > 0)
			{
				shortText = shortText.Insert(dotIndex, ".");
			}
			int unitIndex = (length - 1) / 3;
			// Past the table, index 41 maps to GetNewIndex(0), which is "aa".
			string unit = unitIndex >= StringUnits.Length ? GetNewIndex(unitIndex - StringUnits.Length) : StringUnits[unitIndex];
			return shortText + unit;
		}
		return text;
	}
}
