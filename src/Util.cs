/*
 * Small helpers shared by the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class Util
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates) and returns it.
	/// </summary>
	public static List<int> ListRandomInt(List<int> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
		return list;
	}
}
