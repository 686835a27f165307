using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A chunk's layout, read from Resources/chunks.txt, and where its ends join the chunks beside it. Each template is
/// registered with GameController by the junction at its top.
/// </summary>
public class ChunkTemplate
{
	public enum JUNCTION
	{
		START,
		MIDDLE,
		LEFT,
		RIGHT,
		END_THEME_MIDDLE,
		END_THEME_LEFT
	}

	/// <summary>
	/// One line of a block: kind, chunk-local position, its other numbers and the path it is built on (easy, hard or
	/// both when null).
	/// </summary>
	public struct ITEM
	{
		public string kind;
		public float x;
		public float y;
		public float[] numbers;
		public string path;
	}

	private static Dictionary<string, List<string>> blocks;

	public string name;

	public JUNCTION topJunction;

	public JUNCTION bottomJunction;

	public bool isJunction;

	public int score;

	/// <summary>
	/// Height of the chunk.
	/// </summary>
	public float top;

	/// <summary>
	/// Difficulty of the easy path.
	/// </summary>
	public float difficulty1;

	/// <summary>
	/// Difficulty of the hard path.
	/// </summary>
	public float difficulty2;

	public bool hasHiddenSpikes;

	public List<ITEM> items = new List<ITEM>();

	/// <summary>
	/// Theme -1 takes the theme from the name: ch_t2_ is 1, ch_t3_ 2, ch_t4_ 3, any other 0.
	/// </summary>
	public static ChunkTemplate create(string name, JUNCTION top, JUNCTION bottom, int theme, bool isJunction, int score)
	{
		ChunkTemplate template = new ChunkTemplate();
		template.name = name;
		template.topJunction = top;
		template.bottomJunction = bottom;
		template.isJunction = isJunction;
		template.score = score;
		template.read(readBlocks()[name]);
		if (theme == -1)
		{
			theme = name.StartsWith("ch_t2_") ? 1 : (name.StartsWith("ch_t3_") ? 2 : (name.StartsWith("ch_t4_") ? 3 : 0));
		}
		GameController gc = GameController.instance;
		if (top == JUNCTION.START)
		{
			gc.chunkTemplateStart = template;
		}
		else if (top == JUNCTION.END_THEME_MIDDLE)
		{
			gc.chunkTemplateEndThemeMiddle = template;
		}
		else if (top == JUNCTION.END_THEME_LEFT)
		{
			gc.chunkTemplateEndThemeLeft = template;
		}
		else if (top == JUNCTION.MIDDLE)
		{
			gc.chunkTemplates[theme].chunkTemplatesMiddle.Add(template);
		}
		else
		{
			gc.chunkTemplates[theme].chunkTemplatesSide.Add(template);
		}
		return template;
	}

	/// <summary>
	/// The blocks of chunks.txt by name: a header line "name top difficulty1 difficulty2", then indented item lines.
	/// </summary>
	private static Dictionary<string, List<string>> readBlocks()
	{
		if (blocks == null)
		{
			blocks = new Dictionary<string, List<string>>();
			List<string> block = null;
			foreach (string line in Resources.Load<TextAsset>("chunks").text.Split('\n'))
			{
				if (line.Trim().Length == 0)
				{
					continue;
				}
				if (!char.IsWhiteSpace(line[0]))
				{
					block = new List<string>();
					blocks[line.Split(' ')[0]] = block;
				}
				block.Add(line.Trim());
			}
		}
		return blocks;
	}

	private void read(List<string> block)
	{
		string[] header = block[0].Split(' ');
		this.top = number(header[1]);
		this.difficulty1 = number(header[2]);
		this.difficulty2 = number(header[3]);
		for (int i = 1; i < block.Count; i++)
		{
			List<string> words = new List<string>(block[i].Split(' ', System.StringSplitOptions.RemoveEmptyEntries));
			ITEM item = new ITEM();
			item.kind = words[0];
			string last = words[words.Count - 1];
			if (last == "easy" || last == "hard")
			{
				item.path = last;
				words.RemoveAt(words.Count - 1);
			}
			item.x = number(words[1]);
			item.y = number(words[2]);
			item.numbers = new float[words.Count - 3];
			for (int j = 3; j < words.Count; j++)
			{
				item.numbers[j - 3] = number(words[j]);
			}
			this.items.Add(item);
			if (item.kind == "hiddenspike")
			{
				this.hasHiddenSpikes = true;
			}
		}
	}

	private static float number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
