using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's Time, Input and the console are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's own scene, stepped in frames of a fixed length, with what its AudioSources print.
/// </summary>
class Scene
{
	public const float Dt = 0.125f;
	public readonly GameObject game = Program.BuildScene();
	readonly StringWriter console = new StringWriter();
	int read;

	public Scene()
	{
		Console.SetOut(console);
		game.SendMessage("Start");
	}

	public static Scene AtMainMenu()
	{
		Scene scene = new Scene();
		scene.Wait(2.5f);
		return scene;
	}

	public T Get<T>() where T : Component
	{
		return game.GetComponent<T>();
	}

	public void Frame(params KeyCode[] keys)
	{
		Time.deltaTime = Dt;
		Input.keysDown = new HashSet<KeyCode>(keys);
		game.SendMessage("Update");
	}

	/// <summary>Runs frames for the given time and returns the lines printed since the last call.</summary>
	public string[] Wait(float seconds)
	{
		for (int i = 0; i < seconds / Dt; i++)
			Frame();
		string all = console.ToString();
		string[] lines = all.Substring(read).Split('\n', StringSplitOptions.RemoveEmptyEntries);
		read = all.Length;
		return lines;
	}

	public string[] Press(KeyCode key, float seconds = 0.5f)
	{
		Frame(key);
		return Wait(seconds);
	}

	/// <summary>Steps down to a main menu option and acts on it.</summary>
	public string[] Choose(int option, float seconds = 1f)
	{
		for (int i = 0; i < option; i++)
			Press(KeyCode.DownArrow);
		return Press(KeyCode.Space, seconds);
	}

	/// <summary>
	/// Empties the board, puts tiles (column, type from 0) in the bottom row, forces a tick with
	/// the Act key and waits for its sounds.
	/// </summary>
	public string[] Tick(params (int column, int type)[] tiles)
	{
		int[] board = Get<MainGame>().colContents;
		System.Array.Clear(board);
		foreach ((int column, int type) in tiles)
			board[column * 4 + 3] = type + 1;
		return Press(KeyCode.Space, 1f);
	}
}
