/*
 * Runs an audio-only falling-tile game. Tiles drop down five columns of four rows, and the player
 * slides a catcher between columns and stacks the tiles it catches. A matching pair at the front
 * of the stack scores. Timer, key and LevelData events arrive as messages, and the class answers
 * with messages such as onLevelUp or onTimerPause. All feedback goes through two timed clip queues
 * drained in Update; only the game queue can fire a callback when it empties. Looping aura sources
 * mark the catcher's column and each column's lowest tile.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MainGame : MonoBehaviour
{
	public bool running;

	public bool gamePlaying;

	public LevelData level;

	public AudioClip level1tick;

	public AudioClip level5tick;

	public AudioClip level25tick;

	public AudioClip[] tileChimes;

	public AudioClip[] missChimes;

	public AudioClip[] catcherChimes;

	public AudioClip timerTick;

	public AudioClip[] clearFX;

	public AudioClip[] catcherFX;

	public bool persistentCues;

	public bool tutorialMode;

	public AudioClip[] catcherAuraFX;

	public AudioSource catcherPersistentSource;

	public AudioClip[] tileAuraFX;

	public AudioSource[] tilePersistentSources;

	public AudioClip gameOverVO;

	public AudioClip levelCompleteVO;

	public AudioClip levelFailVO;

	public AudioClip catcherClearVO;

	public AudioClip pressSpacebarVO;

	public AudioClip[] tutorialVOs;

	public AudioClip tutorialOpen;

	public AudioClip tutorialClose;

	public bool[] tutorialsHeard;

	private int score;

	private int missCount;

	private int catcherPos;

	/// <summary>
	/// Stack of caught tile values; index 0 is the front, where new catches go in and where pairs
	/// are matched.
	/// </summary>
	private Array catcherContents;

	/// <summary>
	/// Five columns of four rows, indexed column * 4 + row, with row 0 at the top and row 3 at the
	/// bottom; 0 means empty, otherwise the value is tile type + 1.
	/// </summary>
	public int[] colContents;

	private int nextDropCountdown;

	/// <summary>
	/// Paired index by index with soundDelayQueue, which holds how long to wait after each clip
	/// before the next one starts.
	/// </summary>
	private Array soundQueue;

	private Array soundDelayQueue;

	private float soundDelay;

	private Array playerSoundQueue;

	private Array playerSoundDelayQueue;

	private float playerSoundDelay;

	/// <summary>
	/// Message sent once the game queue has emptied and its last delay has run out; it is cleared
	/// after sending.
	/// </summary>
	private string endOfSoundCallback;

	public MainGame()
	{
		persistentCues = true;
		// The catcher starts in the middle of columns 0 to 4.
		catcherPos = 2;
	}

	public virtual void Start()
	{
		if (colContents.Length != 20)
		{
			Debug.LogError("MainGame script colContents array must be size 20.  Please fix this in the editor.");
		}
		// These arrays are indexed (tile value - 1) * 5 + column, so 30 entries cover six tile
		// types at five positions.
		if (tileChimes.Length != 30 || missChimes.Length != 30 || catcherChimes.Length != 30 || tileAuraFX.Length != 30)
		{
			Debug.LogError("MainGame script chimes & tile FX audioClip arrays must be size 30 and filled with the audio files for each event, in the order {type1_left, type1_leftmid, type1_mid, type1_rightmid, type1_right, type2_left, type2_leftmid, ...}.  Please fix this in the editor.");
		}
		if (clearFX.Length != 5 || catcherFX.Length != 5 || catcherAuraFX.Length != 5 || tilePersistentSources.Length != 5)
		{
			Debug.LogError("MainGame script catcher and clear FX arrays, and tile/column persistent audio source array must be size 5 and filled with the audio files for the left, leftmid, mid, rightmid and right positions of each sound.  Please fix this in the editor.");
		}
		if (tutorialVOs.Length != tutorialsHeard.Length)
		{
			Debug.LogError("MainGame tutorialsHeard list must be same length as tutorial samples list.  Please fix this in the editor.");
		}
		catcherContents = new Array();
		soundQueue = new Array();
		soundDelayQueue = new Array();
		soundDelay = 0f;
		playerSoundQueue = new Array();
		playerSoundDelayQueue = new Array();
		playerSoundDelay = 0f;
		catcherPersistentSource.Stop();
		catcherPersistentSource.volume = 0.5f;
		for (int i = 0; i < tilePersistentSources.Length; i++)
		{
			tilePersistentSources[i].Stop();
		}
		for (int j = 0; j < tutorialsHeard.Length; j++)
		{
			tutorialsHeard[j] = false;
		}
	}

	private void queueSound(AudioClip clip)
	{
		queueSound(clip, clip.length);
	}

	/// <summary>
	/// Waiting only half the clip lets the next queued clip overlap this one.
	/// </summary>
	private void queueSoundHalf(AudioClip clip)
	{
		queueSound(clip, clip.length / 2f);
	}

	private void queueSound(AudioClip clip, float delay)
	{
		soundQueue.Push(clip);
		soundDelayQueue.Push(delay);
	}

	private void queuePlayerSound(AudioClip clip)
	{
		queuePlayerSound(clip, clip.length);
	}

	private void queuePlayerSoundHalf(AudioClip clip)
	{
		queuePlayerSound(clip, clip.length / 2f);
	}

	private void queuePlayerSound(AudioClip clip, float delay)
	{
		playerSoundQueue.Push(clip);
		playerSoundDelayQueue.Push(delay);
	}

	public virtual void onTutorialStart()
	{
		tutorialMode = true;
		SendMessage("onGameStart");
	}

	public virtual void onGameStart()
	{
		catcherPos = 2;
		score = 0;
		for (int i = 0; i < colContents.Length; i++)
		{
			colContents[i] = 0;
		}
		// Setting length to 0 empties each Array in place.
		catcherContents.length = 0;
		missCount = 0;
		soundQueue.length = 0;
		soundDelayQueue.length = 0;
		soundDelay = 0f;
		playerSoundQueue.length = 0;
		playerSoundDelayQueue.length = 0;
		playerSoundDelay = 0f;
		// Ticks before the first drop come from the level's drop range: with min 2, max 4 and
		// Random.value 0.5, Floor(0.5 * 3) + 2 gives 3.
		nextDropCountdown = (int)(Mathf.Floor(Random.value * (level.getMaxDrop() - level.getMinDrop() + 1)) + level.getMinDrop());
		unduckPersistentCues();
		if (persistentCues)
		{
			catcherPersistentSource.loop = true;
			catcherPersistentSource.clip = catcherAuraFX[catcherPos];
			catcherPersistentSource.Play();
		}
		for (int j = 0; j < tutorialsHeard.Length; j++)
		{
			tutorialsHeard[j] = false;
		}
		gamePlaying = true;
		running = true;
		// SendMessage runs the lesson at once, so the level ticks queue behind its clips and play
		// after it.
		if (tutorialMode)
		{
			SendMessage("onTutorial0");
		}
		playLevelTicks();
	}

	public virtual void onGameOver()
	{
		running = false;
		gamePlaying = false;
		catcherPersistentSource.Stop();
		for (int i = 0; i < tilePersistentSources.Length; i++)
		{
			tilePersistentSources[i].Stop();
		}
		// The title-screen message goes out only after the game-over voice has played.
		endOfSoundCallback = "onTitleScreen";
		queueSound(gameOverVO);
		tutorialMode = false;
	}

	public virtual void onTimeTick()
	{
		// Advances the board one row per timer tick: each column's bottom tile is caught or
		// missed, then the column moves down.
		int tile = 0;
		for (int i = 0; i < 5; i++)
		{
			tile = colContents[i * 4 + 3];
			if (tile != 0)
			{
				// A bottom tile in the catcher's column joins the stack; anywhere else it plays a
				// miss chime, and the fifth miss sends onLevelReset, which zeroes the count.
				if (i == catcherPos)
				{
					score += addToCatcher(tile);
				}
				else
				{
					queueSoundHalf(missChimes[(tile - 1) * 5 + i]);
					if (tutorialMode && !tutorialsHeard[3])
					{
						SendMessage("onTutorial3");
					}
					missCount++;
					if (missCount == 5)
					{
						SendMessage("onLevelReset");
					}
				}
			}
			// Copies rows 2, 1, 0 into 3, 2, 1 from the bottom up so no tile is copied twice; row
			// 0 is then emptied for a new drop.
			for (int row = 2; row >= 0; row--)
			{
				colContents[i * 4 + row + 1] = colContents[i * 4 + row];
			}
			colContents[i * 4] = 0;
		}
		// Refreshes the column auras after the shift only while game sounds are pending.
		if (soundQueue.length > 0 && persistentCues)
		{
			evaluateColumnPersistentCues();
		}
		nextDropCountdown--;
		// Tiles drop only when the game queue is silent; until then the countdown keeps falling
		// below zero, so the drop comes on the first quiet tick.
		if (nextDropCountdown <= 0 && soundQueue.length == 0)
		{
			float tileType = Mathf.Floor(Random.value * level.getCurrentTiles());
			float column = Mathf.Floor(Random.value * 5f);
			// For example, type 1 in column 3 sets colContents[12] to 2 and plays tileChimes[8].
			colContents[(int)(column * 4f)] = (int)(tileType + 1f);
			queueSoundHalf(tileChimes[(int)(tileType * 5f + column)]);
			if (persistentCues)
			{
				evaluateColumnPersistentCues();
			}
			nextDropCountdown = (int)Mathf.Floor(Random.value * (level.getMaxDrop() - level.getMinDrop() + 1)) + level.getMinDrop();
			if (tutorialMode && !tutorialsHeard[1])
			{
				SendMessage("onTutorial1");
			}
		}
		// score counts cleared pairs; reaching the requirement resets it and advances the level.
		if (score >= level.getCurrentRequirement())
		{
			score = 0;
			SendMessage("onLevelUp");
		}
		audio.PlayOneShot(timerTick);
	}

	public virtual void onTimerResume()
	{
		unduckPersistentCues();
	}

	/// <summary>
	/// Restarts each column's loop on the aura of its lowest occupied row, since each later row
	/// replaces the clip; a column with no tiles stays stopped.
	/// </summary>
	private void evaluateColumnPersistentCues()
	{
		for (int i = 0; i < 5; i++)
		{
			tilePersistentSources[i].Stop();
			for (int j = 0; j < 4; j++)
			{
				if (colContents[i * 4 + j] != 0)
				{
					int tile = colContents[i * 4 + j] - 1;
					tilePersistentSources[i].loop = true;
					tilePersistentSources[i].clip = tileAuraFX[tile * 5 + i];
					tilePersistentSources[i].Play();
				}
			}
		}
	}

	/// <summary>
	/// Volume 0 keeps the loops running silently, so unduckPersistentCues only has to restore the
	/// volumes.
	/// </summary>
	private void duckPersistentCues()
	{
		catcherPersistentSource.volume = 0f;
		for (int i = 0; i < tilePersistentSources.Length; i++)
		{
			tilePersistentSources[i].volume = 0f;
		}
	}

	private void unduckPersistentCues()
	{
		catcherPersistentSource.volume = 0.5f;
		for (int i = 0; i < tilePersistentSources.Length; i++)
		{
			tilePersistentSources[i].volume = 1f;
		}
	}

	/// <summary>
	/// Stops the timer until the action key restarts it, then clears the board, stack and misses.
	/// </summary>
	public virtual void onLevelUp()
	{
		running = false;
		SendMessage("onTimerStop");
		queueSound(levelCompleteVO);
		catcherContents.length = 0;
		missCount = 0;
		for (int i = 0; i < colContents.Length; i++)
		{
			colContents[i] = 0;
		}
		// With the board empty, this stops every column aura.
		if (persistentCues)
		{
			evaluateColumnPersistentCues();
		}
		queueSound(catcherClearVO);
		queueSound(pressSpacebarVO);
		// The final lesson plays only after lessons 0 to 6 have been heard.
		if (tutorialMode && tutorialsHeard[0] && tutorialsHeard[1] && tutorialsHeard[2] && tutorialsHeard[3] && tutorialsHeard[4] && tutorialsHeard[5] && tutorialsHeard[6] && !tutorialsHeard[7])
		{
			SendMessage("onTutorial7");
		}
	}

	public virtual void onLevelReset()
	{
		running = false;
		SendMessage("onTimerStop");
		queueSound(levelFailVO);
		catcherContents.length = 0;
		missCount = 0;
		for (int i = 0; i < colContents.Length; i++)
		{
			colContents[i] = 0;
		}
		if (persistentCues)
		{
			evaluateColumnPersistentCues();
		}
		queueSound(catcherClearVO);
		queueSound(pressSpacebarVO);
	}

	/// <summary>
	/// Speaks the level as a tally and pauses the timer until the ticks finish; level 32 gives one
	/// 25-tick, one 5-tick and two single ticks, each followed by a 0.2 second gap.
	/// </summary>
	public virtual void playLevelTicks()
	{
		SendMessage("onTimerPause");
		endOfSoundCallback = "onTimerResume";
		int remaining;
		for (remaining = level.getLevel(); remaining >= 25; remaining -= 25)
		{
			queueSound(level25tick, level25tick.length + 0.2f);
		}
		for (; remaining >= 5; remaining -= 5)
		{
			queueSound(level5tick, level5tick.length + 0.2f);
		}
		for (; remaining > 0; remaining--)
		{
			queueSound(level1tick, level1tick.length + 0.2f);
		}
	}

	/// <summary>
	/// After a level up or reset, this restarts the timer and replays the level count; during play
	/// it asks for a quick tick instead.
	/// </summary>
	public virtual void onKeyAct()
	{
		if (!gamePlaying)
		{
			return;
		}
		if (!running)
		{
			SendMessage("onTimerStart");
			running = true;
			if (tutorialMode && tutorialsHeard[0] && tutorialsHeard[1] && tutorialsHeard[2] && tutorialsHeard[3] && tutorialsHeard[4] && tutorialsHeard[5] && !tutorialsHeard[6])
			{
				SendMessage("onTutorial6");
			}
			playLevelTicks();
		}
		else
		{
			SendMessage("onQuickTick");
		}
	}

	/// <summary>
	/// The catcher stops at column 0, but the move sound still plays there.
	/// </summary>
	public virtual void onKeyLeft()
	{
		if (gamePlaying)
		{
			if (catcherPos > 0)
			{
				catcherPos--;
			}
			if (persistentCues)
			{
				catcherPersistentSource.Stop();
				catcherPersistentSource.loop = true;
				catcherPersistentSource.clip = catcherAuraFX[catcherPos];
				catcherPersistentSource.Play();
			}
			audio.PlayOneShot(catcherFX[catcherPos]);
		}
	}

	public virtual void onKeyRight()
	{
		if (gamePlaying)
		{
			if (catcherPos < 4)
			{
				catcherPos++;
			}
			if (persistentCues)
			{
				catcherPersistentSource.Stop();
				catcherPersistentSource.loop = true;
				catcherPersistentSource.clip = catcherAuraFX[catcherPos];
				catcherPersistentSource.Play();
			}
			audio.PlayOneShot(catcherFX[catcherPos]);
		}
	}

	public virtual void onKeyUp()
	{
		// Rotates the stack one step by moving the front tile to the back, then checks the new
		// front for a pair; onKeyDown rotates the other way.
		if (gamePlaying && running && catcherContents.length > 0)
		{
			object value = catcherContents.Shift();
			catcherContents.Push(value);
			score += evalCatcher(false);
		}
	}

	public virtual void onKeyDown()
	{
		if (gamePlaying && running && catcherContents.length > 0)
		{
			object value = catcherContents.Pop();
			catcherContents.Unshift(value);
			score += evalCatcher(false);
		}
	}

	public virtual void onKeyEsc()
	{
		if (gamePlaying)
		{
			SendMessage("onGameOver");
		}
	}

	/// <summary>
	/// New catches go to the front, so each is compared with the previous catch.
	/// </summary>
	private int addToCatcher(int tile)
	{
		catcherContents.Unshift(tile);
		return evalCatcher(true);
	}

	/// <summary>
	/// Removes at most one matching pair from the front and returns 1 if it did, otherwise 0, then
	/// replays the remaining stack front to back. Timer catches use the game queue and pause the
	/// timer until the sounds end; key rotations use the player queue and leave the timer running.
	/// </summary>
	private int evalCatcher(bool isEvent)
	{
		int cleared = 0;
		if (isEvent)
		{
			endOfSoundCallback = "onTimerResume";
			// For example, stack [2, 2, 1] in column 1 plays catcherChimes[6] twice and
			// clearFX[1], leaving [1].
			if (catcherContents.length > 1 && (int)catcherContents[0] == (int)catcherContents[1])
			{
				queueSoundHalf(catcherChimes[((int)catcherContents[0] - 1) * 5 + catcherPos]);
				catcherContents.Shift();
				queueSoundHalf(catcherChimes[((int)catcherContents[0] - 1) * 5 + catcherPos]);
				catcherContents.Shift();
				queueSoundHalf(clearFX[catcherPos]);
				cleared++;
				SendMessage("onTimerPause");
				if (tutorialMode && !tutorialsHeard[4])
				{
					SendMessage("onTutorial4");
				}
			}
			for (int i = 0; i < catcherContents.length; i++)
			{
				queueSoundHalf(catcherChimes[((int)catcherContents[i] - 1) * 5 + catcherPos]);
			}
		}
		else
		{
			if (catcherContents.length > 1 && (int)catcherContents[0] == (int)catcherContents[1])
			{
				queuePlayerSoundHalf(catcherChimes[((int)catcherContents[0] - 1) * 5 + catcherPos]);
				catcherContents.Shift();
				queuePlayerSoundHalf(catcherChimes[((int)catcherContents[0] - 1) * 5 + catcherPos]);
				catcherContents.Shift();
				queuePlayerSoundHalf(clearFX[catcherPos]);
				cleared++;
			}
			for (int j = 0; j < catcherContents.length; j++)
			{
				queuePlayerSoundHalf(catcherChimes[((int)catcherContents[j] - 1) * 5 + catcherPos]);
			}
		}
		if (catcherContents.length > 0 && tutorialMode && !tutorialsHeard[2])
		{
			SendMessage("onTutorial2");
		}
		if (catcherContents.length > 1 && tutorialMode && !tutorialsHeard[5])
		{
			SendMessage("onTutorial5");
		}
		return cleared;
	}

	/// <summary>
	/// Each lesson mutes the auras, pauses the timer, frames its voice clip with the open and close
	/// sounds, and resumes through the queue callback. It marks itself heard so the checks that
	/// send it skip it afterwards.
	/// </summary>
	private void onTutorial0()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[0]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[0] = true;
	}

	private void onTutorial1()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[1]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[1] = true;
	}

	private void onTutorial2()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[2]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[2] = true;
	}

	private void onTutorial3()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[3]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[3] = true;
	}

	private void onTutorial4()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[4]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[4] = true;
	}

	private void onTutorial5()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[5]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[5] = true;
	}

	private void onTutorial6()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[6]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[6] = true;
	}

	private void onTutorial7()
	{
		duckPersistentCues();
		endOfSoundCallback = "onTimerResume";
		queueSound(tutorialOpen);
		queueSound(tutorialVOs[7]);
		queueSound(tutorialClose);
		SendMessage("onTimerPause");
		tutorialsHeard[7] = true;
	}

	public virtual void Update()
	{
		// Each time the delay runs out, the head clip plays and its own delay becomes the wait
		// before the next clip.
		if (soundQueue.length > 0)
		{
			soundDelay -= Time.deltaTime;
			if (soundDelay <= 0f)
			{
				audio.PlayOneShot((AudioClip)soundQueue[0]);
				soundDelay = (float)soundDelayQueue.Shift();
				soundQueue.Shift();
			}
		}
		else if (soundDelay > 0f)
		{
			// After the last clip, its delay still has to run out before the callback fires once.
			soundDelay -= Time.deltaTime;
			if (soundDelay <= 0f && endOfSoundCallback != null)
			{
				SendMessage(endOfSoundCallback);
				endOfSoundCallback = null;
			}
		}
		// The player queue drains the same way but has no callback, so key feedback does not
		// resume or end anything.
		if (playerSoundQueue.length > 0)
		{
			playerSoundDelay -= Time.deltaTime;
			if (playerSoundDelay <= 0f)
			{
				audio.PlayOneShot((AudioClip)playerSoundQueue[0]);
				playerSoundDelay = (float)playerSoundDelayQueue.Shift();
				playerSoundQueue.Shift();
			}
		}
		// P toggles the auras; turning them on restarts the catcher loop and rebuilds the column
		// loops from the board.
		if (Input.GetKeyDown(KeyCode.P) && gamePlaying)
		{
			persistentCues = !persistentCues;
			if (persistentCues)
			{
				catcherPersistentSource.loop = true;
				catcherPersistentSource.clip = catcherAuraFX[catcherPos];
				catcherPersistentSource.Play();
				evaluateColumnPersistentCues();
			}
			else
			{
				catcherPersistentSource.Stop();
				for (int i = 0; i < tilePersistentSources.Length; i++)
				{
					tilePersistentSources[i].Stop();
				}
			}
		}
	}
}
