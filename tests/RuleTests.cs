/*
 * Checks LevelData's per-level values, both from the scene's tables and past their end, and checks
 * the Timer's countdown on a scene of its own. The Timer tests drive frames by hand with a fixed
 * deltaTime and count onTimeTick messages with a small component added after the Timer.
 */
using UnityEngine;
using Xunit;

public class LevelDataTests
{
	[Fact]
	public void TablesThenTheirRulesPastTheEnd()
	{
		LevelData levels = Program.BuildScene().GetComponent<LevelData>();
		levels.onGameStart();
		Assert.Equal((1, 1.5f, 2, 2, 2, 4), (levels.getLevel(), levels.getCurrentInterval(), levels.getCurrentTiles(), levels.getCurrentRequirement(), levels.getMinDrop(), levels.getMaxDrop()));
		levels.onLevelUp();
		levels.onLevelUp();
		Assert.Equal((3, 1f, 3, 4, 1, 3), (levels.getLevel(), levels.getCurrentInterval(), levels.getCurrentTiles(), levels.getCurrentRequirement(), levels.getMinDrop(), levels.getMaxDrop()));
		levels.onLevelUp();
		// Past the tables, level 4 gives interval 0.97 and requirement 5, so values go on by rule
		// rather than repeating the last entry.
		Assert.Equal((4, 0.97f, 3, 5, 1, 3), (levels.getLevel(), levels.getCurrentInterval(), levels.getCurrentTiles(), levels.getCurrentRequirement(), levels.getMinDrop(), levels.getMaxDrop()));
		for (int level = 5; level <= 9; level++)
			levels.onLevelUp();
		Assert.Equal((4, 8), (levels.getCurrentTiles(), levels.getCurrentRequirement()));
		for (int level = 10; level <= 60; level++)
			levels.onLevelUp();
		// By level 60 the interval has come down to 0.5 and tiles have risen to 6.
		Assert.Equal((0.5f, 6), (levels.getCurrentInterval(), levels.getCurrentTiles()));
		levels.onGameOver();
		// onGameOver returns to level 1 and the first table entries.
		Assert.Equal((1, 1.5f, 2), (levels.getLevel(), levels.getCurrentInterval(), levels.getCurrentTiles()));
	}
}

public class TimerTests
{
	/// <summary>
	/// Counts onTimeTick messages; its method is private but still reached, since SendMessage looks
	/// up non-public methods too.
	/// </summary>
	class TickCounter : MonoBehaviour
	{
		public int ticks;

		void onTimeTick()
		{
			ticks++;
		}
	}

	readonly GameObject game = new GameObject("timer");
	readonly Timer timer;
	readonly TickCounter counter;

	public TimerTests()
	{
		LevelData levels = game.AddComponent<LevelData>();
		// An interval of 0.5 s with 0.125 s frames gives a tick every four frames.
		levels.levelIntervals = new float[] { 0.5f };
		levels.levelTiles = levels.levelRequirements = levels.levelDropMins = levels.levelDropMaxs = new int[] { 1 };
		timer = game.AddComponent<Timer>();
		timer.levels = levels;
		counter = game.AddComponent<TickCounter>();
		game.SendMessage("Start");
		game.SendMessage("onGameStart");
	}

	void Frames(int count, float deltaTime = 0.125f)
	{
		Time.deltaTime = deltaTime;
		for (int i = 0; i < count; i++)
			game.SendMessage("Update");
	}

	[Fact]
	public void TicksEachIntervalCarryingTheOvershoot()
	{
		Frames(4);
		Assert.Equal(1, counter.ticks);
		// Countdown 0.5 - 0.375 = 0.125, then 0.125 - 0.375 = -0.25 ticks and leaves 0.5 - 0.25 =
		// 0.25.
		Frames(2, 0.375f);
		Assert.Equal((2, 0.25f), (counter.ticks, timer.countdown));
	}

	[Fact]
	public void PauseHoldsAndStopKeepsTheCountdown()
	{
		Frames(1);
		game.SendMessage("onTimerPause");
		Frames(8);
		game.SendMessage("onTimerResume");
		game.SendMessage("onTimerStop");
		Frames(8);
		// One frame before the pause leaves 0.375; neither the paused nor the stopped frames
		// change it.
		Assert.Equal((0, 0.375f), (counter.ticks, timer.countdown));
		game.SendMessage("onTimerStart");
		// Three more frames bring 0.375 down to 0, which ticks.
		Frames(3);
		Assert.Equal(1, counter.ticks);
	}

	[Fact]
	public void QuickTickComesOnTheNextRunningFrame()
	{
		game.SendMessage("onTimerPause");
		game.SendMessage("onQuickTick");
		Frames(1);
		Assert.Equal(0, counter.ticks);
		game.SendMessage("onTimerResume");
		Frames(1);
		Assert.Equal(1, counter.ticks);
	}
}
