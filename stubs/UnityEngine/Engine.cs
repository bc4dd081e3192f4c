// A plain stand-in for the Unity engine: drawing, input, time, the application and saved settings.
// What the game draws is printed, one line a texture or label; the Player sets time and input each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name;
		public int fontSize;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static Color color = Color.white;

		public static void DrawTexture(Rect position, Texture image)
		{
			Console.WriteLine("[" + image.name + "]");
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Console.WriteLine(string.IsNullOrEmpty(style.name) ? text : text.TrimEnd() + " {" + style.name + "}");
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}

	// The Player sends OnGUI once after each command, as the repaint that is printed.
	public enum EventType { Repaint }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeSinceLevelLoad;
		public static float realtimeSinceStartup;
	}

	public static class Screen
	{
		public static int width = 320;
		public static int height = 480;
	}

	public enum KeyCode { None, Escape, E, F, Q, R }

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Input
	{
		// Bottom-left origin, as in Unity. Only the left button (0) is pressed.
		public static Vector3 mousePosition;
		public static bool mouseButtonDown;
		public static bool mouseButton;
		public static KeyCode keyDown = KeyCode.None;

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
		public static bool GetKeyDown(KeyCode key) { return key == keyDown; }
		public static bool GetKey(KeyCode key) { return key == keyDown; }
		public static bool anyKeyDown { get { return mouseButtonDown || keyDown != KeyCode.None; } }
	}

	public class AsyncOperation
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName;
		public static event Action quitting;

		public static void Quit()
		{
			if (quitting != null)
				quitting();
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("open: " + url);
		}

		// The Player swaps the scene at the end of the frame.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			loadedLevelName = name;
			return new AsyncOperation();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	// Settings live in memory; the first use reads PlayerPrefs.txt beside the program and Save writes it.
	public static class PlayerPrefs
	{
		static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
						values[line.Split('\t')[0]] = line.Substring(line.IndexOf('\t') + 1);
			}
			return values;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { Values()[key] = value; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
		}

		public static void Save()
		{
			File.WriteAllLines(path, Values().Select(p => p.Key + "\t" + p.Value));
		}
	}
}
