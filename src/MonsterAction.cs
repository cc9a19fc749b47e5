/*
 * Walks a monster on the board. After every placement TouchGame broadcasts "touched": a frame later,
 * once the placement and checkMonster are done, the monster steps to a random free neighbouring cell
 * (left, right, up or down), if it has one, and the board is saved. "stopMove" drops a step not yet
 * taken; a monster destroyed meanwhile (made a tomb) or moved off the board takes no step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterAction : MonoBehaviour
{
	public TouchGame touchGame;
	public int xx, yy;
	private bool willMove = false;

	void touched()
	{
		willMove = true;
		StartCoroutine("walk");
	}

	void stopMove()
	{
		willMove = false;
	}

	IEnumerator walk()
	{
		yield return null;
		if (!willMove || touchGame == null || tag != "monster")
			yield break;
		willMove = false;

		List<int[]> free = new List<int[]>();
		int[,] steps = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
		for (int i = 0; i < 4; i++)
		{
			int tx = xx + steps[i, 0];
			int ty = yy + steps[i, 1];
			if (tx >= 0 && tx <= 5 && ty >= 0 && ty <= 5 && touchGame.mapData[tx][ty] == 0)
			{
				free.Add(new int[] { tx, ty });
			}
		}
		if (free.Count == 0)
			yield break;

		int[] to = free[Random.Range(0, free.Count)];
		touchGame.mapData[to[0]][to[1]] = touchGame.mapData[xx][yy];
		touchGame.mapData[xx][yy] = 0;
		xx = to[0];
		yy = to[1];
		transform.position = touchGame.setPos(gameObject, xx, yy);
		touchGame.saveAllJew();
	}
}
