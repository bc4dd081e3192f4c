// The start: does the Unity player's part for the game. It builds the scenes "Game" and "Menu"
// with blank placeholder art, sends the scripts Unity's messages and runs 30 frames a second on a
// 320x480 screen, driven by commands typed or piped one a line. The engine is stubs/UnityEngine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the player's state between commands: scene is the level last built, which Frame compares
/// with Application.loadedLevelName to notice a level that a script asked for, and quit ends the
/// read loop in Main.
/// </summary>
public static class Program
{
	/// <summary>
	/// Every frame advances all clocks by this step, so "wait 1" runs Math.Round(1 / (1/30)) = 30
	/// frames.
	/// </summary>
	const float frameTime = 1f / 30f;

	public static string scene;
	public static bool quit;
	/// <summary>
	/// The pointer keeps its place between commands, so frames run by "wait" or "key" see it where
	/// the last click, move or drag left it.
	/// </summary>
	static float pointerX, pointerY;

	static Program()
	{
		// Subscribes once per process, before Main runs, so a script calling quit stops the loop
		// after the current command.
		Application.quitting += () => quit = true;
	}

	public static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "Game");
		string line;
		// Quit is checked before reading, so no further line is taken once a command or
		// Application.quitting has set it; end of input also ends the loop.
		while (!quit && (line = Console.ReadLine()) != null)
			Command(line);
		// Runs on both ways out, so scripts get OnApplicationQuit and settings are saved even when
		// piped input simply ends.
		Quit();
	}

	public static void Quit()
	{
		Send("OnApplicationQuit");
		// Saving after the message means values the scripts store in OnApplicationQuit are
		// included.
		PlayerPrefs.Save();
	}

	public static void Load(string name)
	{
		// Clearing first means objects of the old scene get no further messages.
		GameObject.scene.Clear();
		if (name == "Game")
			BuildGame();
		else if (name == "Menu")
			BuildMenu();
		else
			throw new ArgumentException("no scene " + name);
		// Setting both names together keeps Frame from seeing a pending change and loading the
		// same level again.
		scene = Application.loadedLevelName = name;
		Time.timeSinceLevelLoad = 0;
		// Start is sent only after every field has been set, so scripts can read them in Start.
		Send("Start");
	}

	static void BuildGame()
	{
		GameObject game = new GameObject("Game");
		// Fill runs first and sets the placeholder art, and the values below are set after it;
		// hangmanSteps become hangman0 to hangman6.
		Game script = Fill(game.AddComponent<Game>());
		script.hangmanSteps = Placeholders("hangman", 7);
		script.keyboards = Placeholders("keyboard", 3);
		script.scoreLetter = 100;
		script.perfectBonus = 1000;
		script.currentTotalQuiz = 5;
		script.scaleBarra1 = 1;
		script.scaleBarra2 = 1;
		// The quiz is read from quiz.txt beside the program; a missing file throws out of Load,
		// which nothing here catches.
		script.quiz = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "quiz.txt")));
		// GameScore sits on the object named Game, which is where the tests look for it.
		game.AddComponent<GameScore>();

		GameObject audio = new GameObject("GameAudio");
		Fill(audio.AddComponent<GameAudio>());
		audio.AddComponent<AudioSource>();
		new GameObject("Music").AddComponent<AudioSource>();
	}

	static void BuildMenu()
	{
		MenuManager menu = Fill(new GameObject("MenuManager").AddComponent<MenuManager>());
		menu.soundOnHover = new GameObject("soundOnHover");
		menu.soundOnHover.AddComponent<AudioSource>();
		menu.soundClick = new GameObject("soundClick");
		menu.soundClick.AddComponent<AudioSource>();
		// The logo item reuses the GarritoLogo placeholder that Fill has just set, and it is the
		// only item that is not a button.
		menu.pages = new List<MenuManager.MenuManagerPage>
		{
			Page(MenuManager.MenuPage.GARRITO_LOGO, Item(MenuManager.ItemId.LOGO, false, menu.GarritoLogo, new Rect(0.25f, 0.25f, 0.5f, 0.5f), "")),
			Page(MenuManager.MenuPage.MAIN_MENU,
				Item(MenuManager.ItemId.BUTTON_NEW_GAME, true, null, new Rect(0.1f, 0.4f, 0.8f, 0.1f), "NUOVA PARTITA"),
				Item(MenuManager.ItemId.BUTTON_CLASSIFIC, true, null, new Rect(0.1f, 0.55f, 0.8f, 0.1f), "CLASSIFICA")),
		};
	}

	static MenuManager.MenuManagerPage Page(MenuManager.MenuPage page, params MenuManager.MenuManagerItem[] items)
	{
		return new MenuManager.MenuManagerPage { menuPage = page, BackGround = new Texture { name = "BackGround" }, buttons = new List<MenuManager.MenuManagerItem>(items) };
	}

	static MenuManager.MenuManagerItem Item(MenuManager.ItemId id, bool button, Texture resource, Rect position, string text)
	{
		// isButtonActive starts equal to isButton; a null resource gets a placeholder named after
		// the id, such as BUTTON_NEW_GAME.
		return new MenuManager.MenuManagerItem
		{
			buttonId = id, isButton = button, isButtonActive = button, virtualPosition = position, text = text,
			resource = resource ?? new Texture { name = id.ToString() },
		};
	}

	// Every Texture, AudioClip and GUIStyle field gets a blank placeholder named after the field.
	static T Fill<T>(T script)
	{
		// GetFields with no flags returns only public fields, and only exact type matches are
		// filled, so List<Texture> fields such as hangmanSteps are set by hand; values already
		// present are overwritten.
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			if (field.FieldType == typeof(Texture))
				field.SetValue(script, new Texture { name = field.Name });
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(script, new AudioClip { name = field.Name });
			if (field.FieldType == typeof(GUIStyle))
				field.SetValue(script, new GUIStyle { name = field.Name, fontSize = 16 });
		}
		return script;
	}

	/// <summary>
	/// Names run from 0, so Placeholders("keyboard", 3) gives keyboard0, keyboard1 and keyboard2.
	/// </summary>
	static List<Texture> Placeholders(string name, int count)
	{
		List<Texture> textures = new List<Texture>();
		for (int i = 0; i < count; i++)
			textures.Add(new Texture { name = name + i });
		return textures;
	}

	// Sends a message by name to every script, private methods too; an exception is logged, as Unity does.
	public static void Send(string message, params object[] args)
	{
		// Snapshots of the scene and of each component list let a script add or remove objects
		// during the message; objects added meanwhile get it only from the next Send.
		foreach (GameObject gameObject in GameObject.scene.ToArray())
			foreach (Component component in gameObject.components.ToArray())
			{
				// Only MonoBehaviour components are searched, and args must fit the method:
				// "Start" passes none, while "OnApplicationPause" passes one bool.
				MethodInfo method = component is MonoBehaviour ? component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (method != null)
				{
					try
					{
						method.Invoke(component, args);
					}
					catch (TargetInvocationException e)
					{
						// Only exceptions thrown inside a script land here, and the remaining
						// scripts still get the message.
						Console.Error.WriteLine(e.InnerException);
					}
				}
			}
	}

	// One frame with the pointer at pointerX, pointerY (top-left origin); a level asked for takes over at its end.
	static void Frame(bool down, bool held, KeyCode key)
	{
		// Unity's mouse origin is bottom-left: with a height of 480, a click at y 460 becomes y
		// 20.
		Input.mousePosition = new Vector3(pointerX, Screen.height - pointerY, 0);
		Input.mouseButtonDown = down;
		Input.mouseButton = held;
		Input.keyDown = key;
		// Clocks advance before Update, so each Update sees the time of its own frame.
		Time.deltaTime = frameTime;
		Time.timeSinceLevelLoad += frameTime;
		Time.realtimeSinceStartup += frameTime;
		Send("Update");
		// A level requested during Update is loaded only after every script has had this frame's
		// Update.
		if (Application.loadedLevelName != scene)
			Load(Application.loadedLevelName);
	}

	public static void Command(string line)
	{
		Console.WriteLine("> " + line);
		// Removing empty entries lets extra spaces between words pass.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Invariant culture reads "2.5" the same under every locale; bad text throws
		// FormatException, which is caught below.
		Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		try
		{
			// The key is the verb plus the argument count, so "click 40 460" becomes "click 2"; a
			// wrong count or an empty line falls to default.
			switch (words.Length == 0 ? "" : words[0] + " " + (words.Length - 1))
			{
			case "wait 1":
				// Seconds are rounded to frames: "wait 2.5" runs 75 frames, and "wait 0.01" runs
				// none but still ends with OnGUI.
				for (int i = (int)Math.Round(number(1) / frameTime); i > 0; i--)
					Frame(false, false, KeyCode.None);
				break;
			// A press frame and then a release frame, with one OnGUI after both.
			case "click 2":
				pointerX = number(1);
				pointerY = number(2);
				Frame(true, true, KeyCode.None);
				Frame(false, false, KeyCode.None);
				break;
			case "move 2":
				pointerX = number(1);
				pointerY = number(2);
				Frame(false, false, KeyCode.None);
				break;
			// After the press, ten held frames move i/10 of the way: "drag 160 450 160 50" passes
			// y 410, 370 and so on down to 50, and then a release frame follows at the end point.
			case "drag 4":
				pointerX = number(1);
				pointerY = number(2);
				Frame(true, true, KeyCode.None);
				for (int i = 1; i <= 10; i++)
				{
					pointerX = number(1) + (number(3) - number(1)) * i / 10;
					pointerY = number(2) + (number(4) - number(2)) * i / 10;
					Frame(false, true, KeyCode.None);
				}
				Frame(false, false, KeyCode.None);
				break;
			case "key 1":
				// Names are matched ignoring case, and an unknown name throws ArgumentException,
				// which is caught below.
				Frame(false, false, Enum.Parse<KeyCode>(words[1], true));
				Frame(false, false, KeyCode.None);
				break;
			case "pause 0":
				Send("OnApplicationPause", true);
				break;
			case "quit 0":
				// Returns before OnGUI; Main then leaves its loop and calls Quit.
				quit = true;
				return;
			default:
				throw new FormatException();
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("cannot read: " + line + " (wait S, click X Y, move X Y, drag X1 Y1 X2 Y2, key NAME, pause, quit)");
			return;
		}
		// Every command that ran ends with exactly one OnGUI pass, while "quit" and unreadable
		// lines get none.
		Send("OnGUI");
	}
}
