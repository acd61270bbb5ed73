using System.Linq;
using UnityEngine;
using Xunit;

public class MenuJobTests
{
	/// <summary>
	/// Entering the main menu prints its title, the current-option clip, then option 0, so the
	/// cursor starts at the first option.
	/// </summary>
	readonly string[] mainMenuEntered = { "Game plays mainMenu.titleClip", "Game plays mainMenu.currentOptClip", "Game plays mainMenu.optionClips[0]" };

	[Fact]
	public void TitleThenMainMenu()
	{
		Assert.Equal(new[] { "Game plays titleVO", "Game plays menuInstVO" }.Concat(mainMenuEntered), new Scene().Wait(2.5f));
	}

	[Theory]
	[InlineData(KeyCode.Space)]
	[InlineData(KeyCode.Escape)]
	public void ActOrEscSkipsTheTitle(KeyCode key)
	{
		Scene scene = new Scene();
		scene.Wait(0.25f);
		Assert.Equal(mainMenuEntered, scene.Press(key, 1.5f));
	}

	[Fact]
	public void MenusStepWrapAndGoBack()
	{
		Scene scene = Scene.AtMainMenu();
		// With five options, Up from option 0 wraps to option 4 and Right from there wraps back to
		// 0, so Left and Right step just as Up and Down do.
		Assert.Equal(new[] { "Game plays mainMenu.optionClips[4]" }, scene.Press(KeyCode.UpArrow));
		Assert.Equal(new[] { "Game plays mainMenu.optionClips[0]" }, scene.Press(KeyCode.RightArrow));
		Assert.Equal(new[] { "Game plays mainMenu.optionClips[4]" }, scene.Press(KeyCode.LeftArrow));
		Assert.Equal(new[] { "Game plays mainMenu.optionClips[0]" }, scene.Press(KeyCode.DownArrow));
		// The main menu's cancel callback is empty, and Escape there is expected to print nothing.
		Assert.Empty(scene.Press(KeyCode.Escape));
		Assert.Equal(new[] { "Game plays infoMenu.titleClip", "Game plays infoMenu.currentOptClip", "Game plays infoMenu.optionClips[0]" }, scene.Choose(2, 1.5f));
		Assert.Equal(mainMenuEntered, scene.Press(KeyCode.Escape, 1.5f));
	}

	[Fact]
	public void InstructionsSpeakAndReturnToTheInfoMenu()
	{
		Scene scene = Scene.AtMainMenu();
		scene.Choose(2, 1.5f);
		foreach ((int option, string clip) in new[] { (0, "instrKeysVO"), (1, "instrObjectiveVO"), (3, "instrPersistenceVO") })
		{
			// Each pass steps down from option 0, so the info menu is expected to be re-entered at
			// its first option after every instruction.
			for (int i = 0; i < option; i++)
				scene.Press(KeyCode.DownArrow);
			Assert.Equal(new[] { "Game plays " + clip, "Game plays infoMenu.titleClip" }, scene.Press(KeyCode.Space, 0.75f));
			scene.Wait(1f);
		}
	}

	[Fact]
	public void GameplayInstructionsSkipAndGoBack()
	{
		Scene scene = Scene.AtMainMenu();
		scene.Choose(2, 1.5f);
		scene.Press(KeyCode.DownArrow);
		scene.Press(KeyCode.DownArrow);
		Assert.Equal(new[] { "Game plays instrGameplayVO[0]" }, scene.Press(KeyCode.Space, 0.25f));
		// Left on the first gameplay clip replays it; Right, Space and Escape each move on, and
		// Escape on the last clip returns to the info menu.
		Assert.Equal(new[] { "Game plays instrGameplayVO[0]" }, scene.Press(KeyCode.LeftArrow, 0.25f));
		Assert.Equal(new[] { "Game plays instrGameplayVO[1]" }, scene.Press(KeyCode.RightArrow, 0.25f));
		Assert.Equal(new[] { "Game plays instrGameplayVO[0]" }, scene.Press(KeyCode.LeftArrow, 0.25f));
		Assert.Equal(new[] { "Game plays instrGameplayVO[1]" }, scene.Press(KeyCode.Space, 0.25f));
		Assert.Equal(new[] { "Game plays instrGameplayVO[2]" }, scene.Press(KeyCode.Escape, 0.25f));
		Assert.Equal(new[] { "Game plays infoMenu.titleClip" }, scene.Press(KeyCode.Escape, 0.25f));
		scene.Wait(1f);
		// Up wrapping to option 3 shows the cursor was left on option 0.
		Assert.Equal(new[] { "Game plays infoMenu.optionClips[3]" }, scene.Press(KeyCode.UpArrow));
	}

	[Fact]
	public void VersionInfoThenMainMenu()
	{
		Assert.Equal(new[] { "Game plays versionInfoVO" }.Concat(mainMenuEntered), Scene.AtMainMenu().Choose(3, 2f));
	}

	[Fact]
	public void KeyISpeaksTheKeysButNotInAGame()
	{
		Scene scene = Scene.AtMainMenu();
		Assert.Equal(new[] { "Game plays keysVO" }, scene.Press(KeyCode.I));
		scene.Choose(0);
		Assert.DoesNotContain("Game plays keysVO", scene.Press(KeyCode.I));
	}

	[Fact]
	public void QuitSaysGoodbyeThenQuits()
	{
		bool quit = false;
		System.Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		Scene scene = Scene.AtMainMenu();
		// Quit is raised only after the goodbye clip: not within 0.25 s, but by the end of the
		// next 0.5 s; the handler is removed so later scenes do not touch this local.
		Assert.Equal(new[] { "Game plays quitVO" }, scene.Choose(4, 0.25f));
		Assert.False(quit);
		scene.Wait(0.5f);
		Application.quitting -= onQuit;
		Assert.True(quit);
	}
}
