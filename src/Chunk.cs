/*
 * Builds one level piece from a template and scores it. create places the piece at yPos, moves the
 * controller's build position down by the template's height and adds the template's score to the
 * controller's running totals, except for start and theme-end pieces. It then keeps a snapshot of
 * that total and builds the items as children. build mirrors x and rotation on flipped chunks and
 * links items by their order in the file: a button to the last gate, and a spike or goop to the
 * last shape. FixedUpdate awards the snapshot once, after the character drops below the chunk.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the level built from a template, mirrored when flipped. It scores once the character has fallen below
/// its bottom.
/// </summary>
public class Chunk : MonoBehaviour
{
	public ChunkTemplate template;

	public float chunkYPos;

	public bool flipped;

	public List<Shape> shapes = new List<Shape>();

	/// <summary>
	/// The built score up to and including this chunk.
	/// </summary>
	private int score;

	private bool hasScored;

	public static Chunk create(ChunkTemplate template, float yPos, bool flipped, bool initial, bool hard, float targetDifficulty)
	{
		GameController gc = GameController.instance;
		GameObject go = new GameObject(template.name);
		go.transform.position = new Vector3(0f, yPos, 0f);
		Chunk chunk = go.AddComponent<Chunk>();
		chunk.template = template;
		chunk.chunkYPos = yPos;
		chunk.flipped = flipped;
		// With currentChunkPos at 0 and a top of 30, this leaves -30.
		gc.currentChunkPos -= template.top;
		// The start and theme-end pieces add nothing to the score.
		if (template.topJunction != ChunkTemplate.JUNCTION.START && template.topJunction != ChunkTemplate.JUNCTION.END_THEME_MIDDLE && template.topJunction != ChunkTemplate.JUNCTION.END_THEME_LEFT)
		{
			gc.chunkBuiltScore += template.score;
			gc.chunkBuildScoreInLevel += template.score;
		}
		// With a built score of 12 and a template score of 3, this chunk remembers 15.
		chunk.score = gc.chunkBuiltScore;
		chunk.build(hard);
		return chunk;
	}

	/// <summary>
	/// Builds the items of the chosen path; an item line without a path is on both.
	/// </summary>
	private void build(bool hard)
	{
		GameController gc = GameController.instance;
		Gate lastGate = null;
		foreach (ChunkTemplate.ITEM item in this.template.items)
		{
			// An easy item is skipped on the hard path and a hard item on the easy path; a null
			// path builds on both.
			if ((item.path == "easy" && hard) || (item.path == "hard" && !hard))
			{
				continue;
			}
			float x = this.flipped ? -item.x : item.x;
			// On a flipped chunk, x 4 with rotation 30 becomes x -4 with rotation -30.
			float rotation = (item.numbers.Length == 0) ? 0f : (this.flipped ? -item.numbers[0] : item.numbers[0]);
			Vector3 pos = new Vector3(x, item.y, 0f);
			// The shape added most recently before this item, or null if none has been added yet.
			Shape lastShape = (this.shapes.Count > 0) ? this.shapes[this.shapes.Count - 1] : null;
			switch (item.kind)
			{
				case "shape":
					this.addShape(pos, item.numbers[0], item.numbers[1]);
					break;
				case "gem":
					this.place(gc.gem_pref, pos, 0f);
					break;
				case "dispenser":
					this.place(gc.gemDispenser_pref, pos, 0f);
					break;
				case "jumppad":
					this.place(gc.jumppad_pref, pos, rotation);
					break;
				case "gate":
					lastGate = this.place(gc.gate_pref, pos, 0f).GetComponent<Gate>();
					break;
				case "button":
					// Null when no gate precedes the button in the template.
					this.place(gc.gateButton_pref, pos, 0f).GetComponent<GateButton>().gate = lastGate;
					break;
				case "hiddenspike":
					HiddenSpike.create(x, item.y, rotation, this, lastShape);
					break;
				case "goop":
					// The goop is placed at the chunk's origin; init receives the item's position.
					this.place(gc.goop_front_pref[0], Vector3.zero, 0f).GetComponent<GoopDrip>().init(this, pos, lastShape);
					break;
				case "funnel":
					this.place(gc.funnel_middle_pref, pos, 0f);
					break;
			}
		}
	}

	private void addShape(Vector3 pos, float width, float height)
	{
		GameObject go = new GameObject("shape");
		go.transform.parent = base.transform;
		go.transform.localPosition = pos;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		go.AddComponent<MeshRenderer>().sharedMaterial = GameController.instance.shapeMaterial;
		this.shapes.Add(go.AddComponent<Shape>());
	}

	private GameObject place(GameObject prefab, Vector3 localPos, float rotation)
	{
		GameObject go = Instantiate(prefab);
		go.transform.parent = base.transform;
		go.transform.localPosition = localPos;
		go.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, rotation));
		return go;
	}

	private void FixedUpdate()
	{
		// The chunk's bottom: a chunk at y -30 with a top of 30 scores once the character is below
		// -60.
		if (!this.hasScored && GameController.instance.character.transform.position.y < this.chunkYPos - this.template.top)
		{
			this.hasScored = true;
			// Only raises the score, so a chunk whose snapshot is not above the current score does
			// not lower it.
			if (this.score > GameController.instance.score)
			{
				GameController.instance.changeScore(this.score);
			}
		}
	}

	public void switchOff()
	{
		base.gameObject.SetActive(false);
	}
}
