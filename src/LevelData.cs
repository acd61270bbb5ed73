/*
 * Holds the current level's difficulty settings for MainGame: tick interval, number of tile types,
 * pairs needed to advance, and the range of ticks between drops. Starting or ending a game goes
 * back to row 0 of the inspector tables. Each level-up reads the next table row and falls back to
 * formulas once a table runs out.
 */
using UnityEngine;

[System.Serializable]
public class LevelData : MonoBehaviour
{
	public int level;

	public float currentInterval;

	public int currentTiles;

	public int currentReq;

	public int dropMinInt;

	public int dropMaxInt;

	public float[] levelIntervals;

	public int[] levelTiles;

	public int[] levelRequirements;

	public int[] levelDropMins;

	public int[] levelDropMaxs;

	public virtual void onGameStart()
	{
		// Each table needs at least one entry, or these reads throw.
		level = 0;
		currentInterval = levelIntervals[level];
		currentTiles = levelTiles[level];
		currentReq = levelRequirements[level];
		dropMinInt = levelDropMins[level];
		dropMaxInt = levelDropMaxs[level];
	}

	public virtual void onGameOver()
	{
		level = 0;
		currentInterval = levelIntervals[level];
		currentTiles = levelTiles[level];
		currentReq = levelRequirements[level];
		dropMinInt = levelDropMins[level];
		dropMaxInt = levelDropMaxs[level];
	}

	public virtual void onLevelUp()
	{
		level++;
		if (level < levelIntervals.Length)
		{
			currentInterval = levelIntervals[level];
		}
		else
		{
			// Past the table, the interval shrinks by 3% per level and stops at 0.5; for example,
			// 1.0 becomes 0.97.
			currentInterval = Mathf.Max(0.5f, currentInterval * 0.97f);
		}
		if (level < levelTiles.Length)
		{
			currentTiles = levelTiles[level];
		}
		else
		{
			// Integer division: level 20 gives 3 + 20 / 8 = 5 tile types, capped at 6.
			currentTiles = (int)Mathf.Min(6, 3 + Mathf.Floor(level / 8));
		}
		if (level < levelRequirements.Length)
		{
			currentReq = levelRequirements[level];
		}
		else
		{
			// Level 20 needs 5 + 18 / 2 = 14 cleared pairs.
			currentReq = (int)(5 + Mathf.Floor((level - 2) / 2));
		}
		// Past their tables, the drop bounds keep their last values.
		if (level < levelDropMins.Length)
		{
			dropMinInt = levelDropMins[level];
		}
		if (level < levelDropMaxs.Length)
		{
			dropMaxInt = levelDropMaxs[level];
		}
	}

	/// <summary>
	/// level is 0-based, so callers get 1 for the first level.
	/// </summary>
	public virtual int getLevel()
	{
		return level + 1;
	}

	public virtual float getCurrentInterval()
	{
		return currentInterval;
	}

	public virtual int getCurrentTiles()
	{
		return currentTiles;
	}

	public virtual int getCurrentRequirement()
	{
		return currentReq;
	}

	public virtual int getMinDrop()
	{
		return dropMinInt;
	}

	public virtual int getMaxDrop()
	{
		return dropMaxInt;
	}

	public virtual void Update()
	{
	}
}
