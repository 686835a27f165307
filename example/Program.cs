using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. It sets the screen and the saved settings' file, loads the intro,
/// then runs the commands read from standard input, one a line:
/// wait N, tap X Y, hold X Y, release, press NAME, key NAME, pause, state.
/// </summary>
public static class Program
{
	private static Vector2 mouse;

	public static void Main()
	{
		Engine.setScreen(1080, 1920);
		PlayerPrefs.path = Path.Combine(Directory.GetCurrentDirectory(), "game.prefs");
		Scenes.register();
		Engine.loadScene("intro");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			run(line);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Runs one command line.
	/// </summary>
	public static void run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		switch (words[0])
		{
			case "wait":
				for (int i = int.Parse(words[1]); i > 0; i--)
				{
					Engine.frame();
				}
				break;
			case "tap":
				tap(new Vector2(number(words[1]), number(words[2])));
				break;
			case "hold":
				mouseFrame(new Vector2(number(words[1]), number(words[2])), true);
				break;
			case "release":
				mouseFrame(mouse, false);
				break;
			case "press":
				press(string.Join(" ", words, 1, words.Length - 1));
				break;
			case "key":
				Engine.pressKey(Enum.Parse<KeyCode>(words[1]));
				Engine.frame();
				break;
			case "pause":
				Engine.applicationPause(true);
				break;
			case "state":
				Console.WriteLine(state());
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	private static float number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private static void mouseFrame(Vector2 screenPoint, bool held)
	{
		mouse = screenPoint;
		Engine.setMouse(screenPoint, held);
		Engine.frame();
	}

	private static void tap(Vector2 screenPoint)
	{
		mouseFrame(screenPoint, true);
		mouseFrame(screenPoint, false);
	}

	/// <summary>
	/// Taps the centre of the named object on screen: the centre of its collider when it has one.
	/// </summary>
	private static void press(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("no active object named " + name);
			return;
		}
		Collider2D collider = go.GetComponent<Collider2D>();
		Vector3 centre = go.transform.TransformPoint(collider != null ? collider.offset : new Vector2(0f, 0f));
		tap(Camera.main.WorldToScreenPoint(centre));
	}

	/// <summary>
	/// One line: the scene, the run's figures while a game is loaded, the open popups and the last GUI label.
	/// </summary>
	public static string state()
	{
		GlobalSettings settings = GlobalSettings.getSharedInstance();
		string line = "state scene=" + Engine.scene + " best=" + settings.bestScore + " gems=" + settings.totalGems;
		GameController gc = GameController.instance;
		if (gc != null)
		{
			string popups = "";
			popups += gc.continuePopup.gameObject.activeInHierarchy ? " continue" : "";
			popups += gc.storePopup.gameObject.activeInHierarchy ? " store" : "";
			popups += gc.mainMenu.unlockPopup.gameObject.activeInHierarchy ? " unlock" : "";
			popups += gc.pauseMenu.isOpen() ? " pause" : "";
			line += " score=" + gc.score + " theme=" + gc.theme + " loops=" + gc.totalLoops + " continues=" + gc.usedContinues + " dead=" + gc.character.deadTimer + " y=" + gc.character.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture) + " popups=" + (popups == "" ? "none" : popups.Trim().Replace(' ', ','));
		}
		return line + " label=" + (GUI.lastLabel ?? "none");
	}
}
