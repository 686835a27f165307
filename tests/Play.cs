using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the example program does: the same scenes, the same commands, the engine stand-in's frames.
/// </summary>
public static class Play
{
	public static GameController game
	{
		get { return GameController.instance; }
	}

	public static void load(string scene, string prefsPath = null)
	{
		Engine.reset();
		PlayerPrefs.path = prefsPath;
		GameServices.Reset();
		Engine.echo = false;
		Scenes.register();
		Engine.loadScene(scene);
	}

	public static void frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.frame();
		}
	}

	public static void run(string command)
	{
		Program.run(command);
	}

	/// <summary>
	/// Loads the game, skips the cut scene and taps and holds to let the character go.
	/// </summary>
	public static void startRun()
	{
		load("game");
		frames(20);
		run("tap 540 960");
		frames(2);
		run("hold 540 960");
		frames(2);
	}

	public static bool logged(string line)
	{
		return Engine.log.Contains(line);
	}

	public static ChunkTemplate template(string name)
	{
		foreach (GameController.THEME_TEMPLATES t in game.chunkTemplates)
		{
			foreach (ChunkTemplate c in t.chunkTemplatesMiddle.Concat(t.chunkTemplatesSide))
			{
				if (c.name == name)
				{
					return c;
				}
			}
		}
		return name == game.chunkTemplateStart.name ? game.chunkTemplateStart : (name == game.chunkTemplateEndThemeMiddle.name ? game.chunkTemplateEndThemeMiddle : game.chunkTemplateEndThemeLeft);
	}

	/// <summary>
	/// A chunk of the named template, away from the level's own chunks, with the character put just above its top.
	/// </summary>
	public static Chunk chunkBelow(string name, bool hard = false, bool flipped = false)
	{
		float top = game.character.transform.position.y - 2f;
		Chunk chunk = Chunk.create(template(name), top, flipped, false, hard, 1f);
		chunk.transform.position = new Vector3(100f, top, 0f);
		game.character.transform.position = new Vector3(100f, top + 1f, 0f);
		return chunk;
	}

	public static Rigidbody2D body
	{
		get { return game.character.GetComponent<Rigidbody2D>(); }
	}

	/// <summary>
	/// Calls a private method of the game's own code.
	/// </summary>
	public static object call(object target, string method, params object[] arguments)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);
	}
}
