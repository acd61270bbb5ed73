/*
 * Checks gameplay through the scene's printed lines: starting a game, tile drops, moving and
 * rotating the catcher, catches, misses and clears, level up and level fail, the P toggle, the
 * tutorial and ending a game. xUnit makes a new instance per test, so each test starts from a
 * fresh Scene at the main menu. Scene.Tick empties the board, places chosen tiles in the bottom
 * row and forces a tick, so each outcome is read without depending on random drops. Catcher and
 * Spoken narrow the lines to those a test compares.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayJobTests
{
	readonly Scene scene = Scene.AtMainMenu();
	MainGame Main => scene.Get<MainGame>();

	static string[] Catcher(string[] lines)
	{
		return lines.Where(line => line.Contains("catcherChimes") || line.Contains("clearFX")).ToArray();
	}

	static string[] Spoken(string[] lines)
	{
		// Keeping only "Game plays " lines also drops the looping sources, which print under their
		// own object names.
		return lines.Where(line => line.StartsWith("Game plays ") && line != "Game plays timerTick").ToArray();
	}

	[Fact]
	public void PlayDropsCatchesMissesAndClears()
	{
		// Starting a game loops the catcher aura for position 2, the middle of five, and announces
		// level 1.
		Assert.Equal(new[] { "catcherAura loops catcherAuraFX[2]", "Game plays level1tick" }, scene.Choose(0));
		// The level 1 interval is 1.5 s, so 3 s of frames brings two ticks.
		Assert.Equal(2, scene.Wait(3f).Count(line => line == "Game plays timerTick"));

		string[] dropped = new string[0];
		// Gives the random drop up to four ticks and stops at the first one that chimes a tile.
		for (int i = 0; i < 4 && !dropped.Any(line => line.Contains("tileChimes")); i++)
			dropped = scene.Tick();
		int cell = System.Array.FindIndex(Main.colContents, tile => tile != 0);
		// A new tile is expected in row 0, the top of its column.
		Assert.Equal(0, cell % 4);
		Assert.Contains("Game plays tileChimes[" + ((Main.colContents[cell] - 1) * 5 + cell / 4) + "]", dropped);

		// A move stops the old aura, loops the one for the new position and plays that position's
		// move clip.
		Assert.Equal(new[] { "catcherAura stops catcherAuraFX[2]", "catcherAura loops catcherAuraFX[1]", "Game plays catcherFX[1]" }, scene.Press(KeyCode.LeftArrow, 0));
		scene.Press(KeyCode.LeftArrow, 0);
		// A third Left still plays catcherFX[0], so the position stops at 0 instead of wrapping;
		// the same holds at 4 on the right.
		Assert.Contains("Game plays catcherFX[0]", scene.Press(KeyCode.LeftArrow, 0));
		for (int i = 0; i < 4; i++)
			scene.Press(KeyCode.RightArrow, 0);
		Assert.Contains("Game plays catcherFX[4]", scene.Press(KeyCode.RightArrow, 0));
		// Back to position 2 for the catches below.
		scene.Press(KeyCode.LeftArrow, 0);
		scene.Press(KeyCode.LeftArrow, 0);

		// Stored value 2 in column 0, away from the catcher, gives missChimes[(2 - 1) * 5 + 0] =
		// missChimes[5]; stored value 1 in column 2 gives catcherChimes[2].
		Assert.Equal(new[] { "Game plays missChimes[5]", "Game plays catcherChimes[2]" }, Spoken(scene.Tick((0, 1), (2, 0))));
		// A second tile of the same value replays the held pair and clears it.
		Assert.Equal(new[] { "Game plays catcherChimes[2]", "Game plays catcherChimes[2]", "Game plays clearFX[2]" }, Spoken(scene.Tick((2, 0))));
	}

	[Fact]
	public void UpAndDownRotateTheCatcherWhichComparesOnlyItsFrontPair()
	{
		scene.Choose(0);
		scene.Tick((2, 0));
		scene.Tick((2, 1));
		// After catching values 1 then 2, Up and Down rotate the held tiles, and the catcher
		// chimes them in the new order.
		Assert.Equal(new[] { "Game plays catcherChimes[2]", "Game plays catcherChimes[7]" }, Catcher(scene.Press(KeyCode.UpArrow, 1f)));
		Assert.Equal(new[] { "Game plays catcherChimes[7]", "Game plays catcherChimes[2]" }, Catcher(scene.Press(KeyCode.DownArrow, 1f)));
		// With the order 7, 2 in front, a new 2 makes no clear, since only the front pair is
		// compared.
		Assert.DoesNotContain("Game plays clearFX[2]", scene.Tick((2, 0)));
		Assert.Equal(new[] { "Game plays catcherChimes[7]", "Game plays catcherChimes[2]", "Game plays catcherChimes[2]" }, Catcher(scene.Press(KeyCode.UpArrow, 1f)));
		// Rotating brings the two 2s to the front, where they clear, leaving the 7.
		Assert.Equal(new[] { "Game plays catcherChimes[2]", "Game plays catcherChimes[2]", "Game plays clearFX[2]", "Game plays catcherChimes[7]" }, Catcher(scene.Press(KeyCode.UpArrow, 1f)));
	}

	[Fact]
	public void ActBringsTheNextTickAtOnce()
	{
		scene.Choose(0);
		// Space during play forces the next tick at once, which Scene.Tick relies on.
		Assert.Contains("Game plays timerTick", scene.Press(KeyCode.Space, 0));
	}

	[Fact]
	public void LevelUpThenActGoesOnWithTheNextLevel()
	{
		scene.Choose(0);
		scene.Tick((2, 0));
		scene.Tick((2, 0));
		scene.Tick((2, 0));
		// Four caught tiles of one value make two clears, the level 1 requirement; Skip(2) drops
		// the chimes of the last pair.
		string[] lines = Spoken(scene.Tick((2, 0)).Concat(scene.Wait(2f)).ToArray());
		Assert.Equal(new[] { "Game plays clearFX[2]", "Game plays levelCompleteVO", "Game plays catcherClearVO", "Game plays pressSpacebarVO" }, lines.Skip(2));
		Assert.Equal(new[] { "Game plays level1tick", "Game plays level1tick" }, Spoken(scene.Press(KeyCode.Space, 2f)));
		scene.Tick();
		// Level 2 takes its interval, 1.25 s, from the table.
		Assert.Equal(1.25f, scene.Get<Timer>().interval);
	}

	[Fact]
	public void FifthMissResetsTheLevel()
	{
		scene.Choose(0);
		// Four misses, one in each column away from the catcher.
		scene.Tick((0, 0), (1, 0), (3, 0), (4, 0));
		Assert.Equal(new[] { "Game plays missChimes[0]", "Game plays levelFailVO", "Game plays catcherClearVO", "Game plays pressSpacebarVO" }, Spoken(scene.Tick((0, 0)).Concat(scene.Wait(1f)).ToArray()));
		Assert.Equal(new[] { "Game plays level1tick" }, Spoken(scene.Press(KeyCode.Space, 1f)));
	}

	[Fact]
	public void PTogglesTheLoopingCues()
	{
		scene.Choose(0);
		Main.colContents[3 * 4 + 0] = 1;
		Main.colContents[3 * 4 + 2] = 2;
		// The looping cues start on, so the first P turns them off; no column source was playing
		// yet.
		Assert.Equal(new[] { "catcherAura stops catcherAuraFX[2]" }, scene.Press(KeyCode.P, 0));
		// Both tiles sit in column 3: stored values 1 and 2 give tileAuraFX[3] and [8]; one source
		// plays both in turn, so turning off stops only the last.
		Assert.Equal(new[] { "catcherAura loops catcherAuraFX[2]", "columnAura[3] loops tileAuraFX[3]", "columnAura[3] loops tileAuraFX[8]" }, scene.Press(KeyCode.P, 0));
		Assert.Equal(new[] { "catcherAura stops catcherAuraFX[2]", "columnAura[3] stops tileAuraFX[8]" }, scene.Press(KeyCode.P, 0));
	}

	[Fact]
	public void TutorialSpeaksEachClipOnceWithTheLoopsDuckedAndTheTimerPaused()
	{
		Assert.Contains("Game plays tutorialOpen", scene.Choose(1, 0.25f));
		// While a tutorial clip speaks, the catcher loop is silent and the timer paused;
		// afterwards the volume is 0.5 and the timer runs.
		Assert.Equal((0f, true), (Main.catcherPersistentSource.volume, scene.Get<Timer>().paused));
		Assert.Equal(new[] { "Game plays tutorialVOs[0]", "Game plays tutorialClose", "Game plays level1tick" }, Spoken(scene.Wait(2.5f)));
		Assert.Equal((0.5f, false), (Main.catcherPersistentSource.volume, scene.Get<Timer>().paused));
		// The first catch brings tutorialVOs[2]; a later catch of another value does not replay it
		// but speaks tutorialVOs[5].
		Assert.Equal(new[] { "Game plays catcherChimes[2]", "Game plays tutorialOpen", "Game plays tutorialVOs[2]", "Game plays tutorialClose" }, Spoken(scene.Tick((2, 0)).Concat(scene.Wait(1f)).ToArray()));
		string[] second = scene.Tick((2, 1)).Concat(scene.Wait(1.5f)).ToArray();
		Assert.DoesNotContain("Game plays tutorialVOs[2]", second);
		Assert.Contains("Game plays tutorialVOs[5]", second);
	}

	[Fact]
	public void EscEndsTheGameThenTheTitleAndMainMenu()
	{
		scene.Choose(0);
		Assert.Equal(new[] { "Game plays gameOverVO", "Game plays titleVO", "Game plays menuInstVO", "Game plays mainMenu.titleClip", "Game plays mainMenu.currentOptClip", "Game plays mainMenu.optionClips[0]" }, Spoken(scene.Press(KeyCode.Escape, 3.5f)));
	}

	[Fact]
	public void LevelIsAnnouncedIn25And5And1Ticks()
	{
		// Setting the level and calling playLevelTicks directly skips a game start; the clips are
		// expected largest step first.
		scene.Get<LevelData>().level = 31;
		Main.playLevelTicks();
		Assert.Equal(new[] { "Game plays level25tick", "Game plays level5tick", "Game plays level1tick", "Game plays level1tick" }, scene.Wait(3f));
	}

	[Fact]
	public void MissesCountFromZeroAfterALevelUpOrReset()
	{
		scene.Choose(0);
		scene.Tick((0, 0), (1, 0), (3, 0), (4, 0));
		scene.Tick((0, 0), (2, 0));
		scene.Press(KeyCode.Space, 1f);
		// Four more misses after the reset, and the next one is expected not to fail, so the count
		// starts again from zero.
		scene.Tick((0, 0), (1, 0), (3, 0), (4, 0));
		Assert.DoesNotContain("Game plays levelFailVO", scene.Tick((2, 1)));
		scene.Tick((2, 1));
		scene.Wait(2f);
		scene.Press(KeyCode.Space, 2f);
		// Again four misses and one more after the clear and Space above, with no fail expected.
		scene.Tick((0, 0), (1, 0), (3, 0), (4, 0));
		Assert.DoesNotContain("Game plays levelFailVO", scene.Tick((2, 1)));
	}

	[Fact]
	public void ATileWaitsToDropWhileEventSoundsAreQueued()
	{
		scene.Choose(0);
		for (int i = 0; i < 4; i++)
			Assert.DoesNotContain(scene.Tick((0, 0)), line => line.Contains("tileChimes"));
		Assert.Contains(scene.Tick(), line => line.Contains("tileChimes"));
	}
}
