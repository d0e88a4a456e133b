using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods used across the game.
/// </summary>
public static class ExtraHelpers
{
	private const string CLONE_SUFFIX = "(Clone)";

	public static void RemoveCloneFromGameObjectName(GameObject go)
	{
		go.name = go.name.Replace(CLONE_SUFFIX, string.Empty);
	}

	/// <summary>
	/// Fisher-Yates shuffle in place, drawing from Unity's Random.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	/// <summary>
	/// True when the mask holds any of the given unit type flags.
	/// </summary>
	public static bool Has(this WorldUnit.UnitTypes mask, WorldUnit.UnitTypes flags)
	{
		return (mask & flags) != 0;
	}
}
