using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Runs the game the way a user does: through the Player's scenes and commands.
static class Play
{
	public static Game GameScript { get { return GameObject.Find("Game").GetComponent<Game>(); } }
	public static MenuManager Menu { get { return GameObject.Find("MenuManager").GetComponent<MenuManager>(); } }

	// Loads a scene on fresh settings, with the given "key=number" settings saved beforehand.
	public static void Start(string scene, params string[] settings)
	{
		Console.SetError(TextWriter.Null);
		PlayerPrefs.DeleteAll();
		foreach (string setting in settings)
			PlayerPrefs.SetInt(setting.Split('=')[0], int.Parse(setting.Split('=')[1]));
		Program.quit = false;
		Program.Load(scene);
	}

	// What the commands printed.
	public static string Do(params string[] commands)
	{
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach (string command in commands)
				Program.Command(command);
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	// The click on a letter of the game's keyboard.
	public static string Key(char letter)
	{
		int i = "abcdefghilmnopqrstuvz".IndexOf(letter);
		return "click " + (26 + i % 7 * 45) + " " + (328 + i / 7 * 45);
	}

	public static string Keys(string letters)
	{
		return Do(letters.Select(Key).ToArray());
	}

	// From the intro to the first level, with every phrase of the quiz set to the one given.
	public static Game Level(bool hard, string phrase, params string[] settings)
	{
		Start("Game", settings);
		Do("wait 5", "click 160 320", "wait 2.5");
		Game game = GameScript;
		game.lines = Enumerable.Repeat(phrase, 5).ToArray();
		game.difficultyHard = hard;
		Do("click 150 395", "wait 4");
		return game;
	}
}
