// Stand-in for the game engine's runtime services (UnityEngine): time, input, screen, logging, saved settings,
// resources and scene loading. The host (Engine.cs) sets what the engine would set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime { get; internal set; }

		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None,
		Escape,
		K,
		P
	}

	public static class Input
	{
		private static bool held;

		private static bool down;

		private static bool up;

		private static readonly List<KeyCode> keysDown = new List<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && down;

		public static bool GetMouseButtonUp(int button) => button == 0 && up;

		public static bool GetMouseButton(int button) => button == 0 && held;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		internal static void advance(Vector3 position, bool nowHeld, List<KeyCode> keys)
		{
			mousePosition = position;
			down = nowHeld && !held;
			up = !nowHeld && held;
			held = nowHeld;
			keysDown.Clear();
			keysDown.AddRange(keys);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;

		public static int height { get; internal set; } = 1920;
	}

	public static class Application
	{
		public static int targetFrameRate;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.write(Convert.ToString(message, CultureInfo.InvariantCulture));
		}

		public static void Break()
		{
			Log("Debug.Break");
		}
	}

	/// <summary>
	/// Kept in memory; Save writes the file named by path when the host set one, and that file is read on first use.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path;

		private static Dictionary<string, int> values;

		private static Dictionary<string, int> data
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (path != null && File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.LastIndexOf('\t');
							values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return data.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			data[key] = value;
		}

		public static void Save()
		{
			if (path != null)
			{
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, int> pair in data)
				{
					lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
				}
				File.WriteAllLines(path, lines);
			}
		}

		public static void DeleteAll()
		{
			data.Clear();
		}

		internal static void forget()
		{
			values = null;
			path = null;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>
		/// Text comes from Resources/ beside the program. The sounds' art is missing, so any clip is a blank placeholder.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(AudioClip))
			{
				return new AudioClip { name = Path.GetFileName(path) } as T;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (typeof(T) == typeof(TextAsset) && File.Exists(file))
			{
				return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
			}
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene is loaded at the end of the frame.</summary>
		public static void LoadScene(string sceneName)
		{
			Engine.requestScene(sceneName);
		}
	}
}
