/*
 * Builds the game's one scene object, with every component wired and every sound filled by a named
 * blank clip, and then drives it from the terminal. Main sends Start once, then loops: it sleeps,
 * sets Time.deltaTime to the measured frame length, fills Input.keysDown with the console keys
 * pressed since the last frame, and sends Update to every component in the order they were added.
 * The loop ends only when Application.quitting is raised. BuildScene is public so the tests build
 * the same scene.
 */
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene that the Unity editor would hold, then runs the frame
/// loop at the terminal.
/// </summary>
public static class Program
{
	static AudioClip Clip(string name)
	{
		// 22050 samples at 44100 Hz gives each clip a length of 0.5 seconds.
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}

	static AudioClip[] Clips(string name, int count)
	{
		// Each name carries its index, as in tileChimes[3], and the printed lines and the tests
		// match on these names.
		return Enumerable.Range(0, count).Select(i => Clip(name + "[" + i + "]")).ToArray();
	}

	static AudioSource Source(string name)
	{
		// Each source gets a GameObject of its own, so it prints under its own name and is not
		// reached by SendMessage on the game object.
		return new GameObject(name).AddComponent<AudioSource>();
	}

	static void FillMenu(Menu menu, string name, string[] optionCallbacks, string cancelCallback)
	{
		menu.titleClip = Clip(name + ".titleClip");
		menu.currentOptClip = Clip(name + ".currentOptClip");
		menu.optionClips = Clips(name + ".optionClips", optionCallbacks.Length);
		menu.optionCallbacks = optionCallbacks;
		menu.cancelCallback = cancelCallback;
	}

	/// <summary>
	/// One GameObject with its components in the order that SendMessage must reach them, and
	/// every field filled as the Inspector would.
	/// </summary>
	public static GameObject BuildScene()
	{
		GameObject game = new GameObject("Game");
		// Added first, because Component.audio returns the first AudioSource, so sounds played
		// through it print as "Game plays ...".
		game.AddComponent<AudioSource>();
		game.AddComponent<KeyHandler>();

		LevelData levels = game.AddComponent<LevelData>();
		levels.levelIntervals = new float[] { 1.5f, 1.25f, 1f };
		levels.levelTiles = new int[] { 2, 3, 3 };
		levels.levelRequirements = new int[] { 2, 3, 4 };
		levels.levelDropMins = new int[] { 2, 2, 1 };
		levels.levelDropMaxs = new int[] { 4, 3, 3 };

		game.AddComponent<Timer>().levels = levels;

		MainGame main = game.AddComponent<MainGame>();
		main.level = levels;
		main.level1tick = Clip("level1tick");
		main.level5tick = Clip("level5tick");
		main.level25tick = Clip("level25tick");
		// 30 clips cover 6 tile values times 5 columns; the tests expect index (stored value - 1)
		// * 5 + column, so stored value 2 in column 1 plays tileChimes[6].
		main.tileChimes = Clips("tileChimes", 30);
		main.missChimes = Clips("missChimes", 30);
		main.catcherChimes = Clips("catcherChimes", 30);
		main.timerTick = Clip("timerTick");
		main.clearFX = Clips("clearFX", 5);
		main.catcherFX = Clips("catcherFX", 5);
		main.catcherAuraFX = Clips("catcherAuraFX", 5);
		main.catcherPersistentSource = Source("catcherAura");
		main.tileAuraFX = Clips("tileAuraFX", 30);
		main.tilePersistentSources = Enumerable.Range(0, 5).Select(i => Source("columnAura[" + i + "]")).ToArray();
		main.gameOverVO = Clip("gameOverVO");
		main.levelCompleteVO = Clip("levelCompleteVO");
		main.levelFailVO = Clip("levelFailVO");
		main.catcherClearVO = Clip("catcherClearVO");
		main.pressSpacebarVO = Clip("pressSpacebarVO");
		main.tutorialVOs = Clips("tutorialVOs", 8);
		main.tutorialOpen = Clip("tutorialOpen");
		main.tutorialClose = Clip("tutorialClose");
		main.tutorialsHeard = new bool[8];
		// Five columns of four cells, indexed column * 4 + row with row 3 at the bottom; 0 marks
		// an empty cell.
		main.colContents = new int[20];

		Menu mainMenu = game.AddComponent<Menu>();
		FillMenu(mainMenu, "mainMenu", new string[] { "onGameStart", "onTutorialStart", "menuEnterInfo", "onVersionInfo", "onGoodbye" }, "");
		Menu infoMenu = game.AddComponent<Menu>();
		FillMenu(infoMenu, "infoMenu", new string[] { "instructKeys", "instructObjective", "instructGameplayStart", "instructPersistence" }, "menuEnterMain");

		MenuManager manager = game.AddComponent<MenuManager>();
		manager.titleVO = Clip("titleVO");
		manager.menuInstVO = Clip("menuInstVO");
		manager.keysVO = Clip("keysVO");
		manager.quitVO = Clip("quitVO");
		manager.instrKeysVO = Clip("instrKeysVO");
		manager.instrObjectiveVO = Clip("instrObjectiveVO");
		manager.instrGameplayVO = Clips("instrGameplayVO", 3);
		manager.instrPersistenceVO = Clip("instrPersistenceVO");
		manager.versionInfoVO = Clip("versionInfoVO");
		manager.mainMenu = mainMenu;
		manager.infoMenu = infoMenu;
		return game;
	}

	/// <summary>
	/// Only the keys the game reads are mapped; any other key returns null and is dropped.
	/// </summary>
	static KeyCode? ToKeyCode(ConsoleKeyInfo key)
	{
		switch (key.Key)
		{
			case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
			case ConsoleKey.RightArrow: return KeyCode.RightArrow;
			case ConsoleKey.UpArrow: return KeyCode.UpArrow;
			case ConsoleKey.DownArrow: return KeyCode.DownArrow;
			case ConsoleKey.A: return KeyCode.A;
			case ConsoleKey.D: return KeyCode.D;
			case ConsoleKey.W: return KeyCode.W;
			case ConsoleKey.S: return KeyCode.S;
			case ConsoleKey.I: return KeyCode.I;
			case ConsoleKey.P: return KeyCode.P;
			case ConsoleKey.Spacebar: return KeyCode.Space;
			case ConsoleKey.OemPeriod: return KeyCode.Period;
			case ConsoleKey.Enter: return KeyCode.KeypadEnter;
			case ConsoleKey.Escape: return KeyCode.Escape;
			default: return null;
		}
	}

	public static int Main()
	{
		bool quit = false;
		// Subscribed before the scene is built, so a Quit from any component during Start or
		// Update stops the loop after that frame.
		Application.quitting += () => quit = true;
		GameObject game = BuildScene();
		game.SendMessage("Start");
		Stopwatch clock = Stopwatch.StartNew();
		while (!quit)
		{
			System.Threading.Thread.Sleep(16);
			// Measured rather than fixed: it includes the sleep and the previous Update, so a slow
			// frame gives a larger deltaTime.
			Time.deltaTime = (float)clock.Elapsed.TotalSeconds;
			clock.Restart();
			// Cleared each frame so a key counts as down for one frame only.
			Input.keysDown.Clear();
			while (Console.KeyAvailable)
			{
				// Intercepted so the key is not echoed; every buffered key is taken before Update.
				KeyCode? key = ToKeyCode(Console.ReadKey(true));
				if (key.HasValue)
					Input.keysDown.Add(key.Value);
			}
			game.SendMessage("Update");
		}
		return 0;
	}
}
