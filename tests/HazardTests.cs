/*
 * Checks how chunk hazards act on the falling character. Each case starts a fresh run and uses
 * Play.chunkBelow to place one chunk of a named template at x 100, with the character just above
 * its top. fallFor then advances frames until the character dies or the count runs out, so
 * deadTimer tells a kill from a survival. The cases cover a hidden spike, a gate and its button, a
 * jumppad at four rotations and a goop drip chain.
 */
using UnityEngine;
using Xunit;

public class HazardTests
{
	/// <summary>
	/// The loop checks deadTimer before each frame, so it stops on the frame of death. For example,
	/// a kill at frame 30 of 200 returns after 30 frames, leaving the death state as it was.
	/// </summary>
	private static void fallFor(int frames)
	{
		for (int i = 0; i < frames && Play.game.character.deadTimer == 0; i++)
		{
			Play.frames(1);
		}
	}

	[Fact]
	public void AHiddenSpikeKillsUnlessTheWallsAreHeldInflated()
	{
		// Play.startRun ends with a hold, so the walls are still held inflated when the spike
		// chunk arrives.
		Play.startRun();
		Play.chunkBelow("ch_RL_5");
		fallFor(200);
		Assert.Equal(0, Play.game.character.deadTimer);

		Play.startRun();
		// Releasing lets the walls go; the same chunk then kills.
		Play.run("release");
		Play.chunkBelow("ch_RL_5");
		fallFor(200);
		Assert.True(Play.game.character.deadTimer > 0);
		// A dead character's body is switched to kinematic.
		Assert.True(Play.body.isKinematic);
		Assert.True(Play.logged("sound death 0.8"));
	}

	[Fact]
	public void AGateOpensFromItsButtonAndKillsOnlyBeforeItsThirdStep()
	{
		Play.startRun();
		Chunk chunk = Play.chunkBelow("ch_t3_LM_harder_gate");
		Gate gate = chunk.GetComponentInChildren<Gate>();
		fallFor(200);
		Assert.Equal(0, Play.game.character.deadTimer);
		Assert.True(Play.logged("sound gate switch 0.9"));
		Play.frames(40);
		// After 40 frames the gate has moved more than 10 units away from the column at x 100 that
		// the character falls down.
		Assert.True(Mathf.Abs(gate.transform.position.x - 100f) > 10f);

		// On the hard path the deceptive gate's button is off the line of the fall.
		Play.startRun();
		// The true argument builds the chunk on its hard path.
		Play.chunkBelow("ch_t3_LM_deceptive_gate", true);
		fallFor(200);
		Assert.True(Play.game.character.deadTimer > 0);

		// Opened three steps before the character reaches it, the gate no longer kills.
		Play.startRun();
		chunk = Play.chunkBelow("ch_t3_LM_deceptive_gate", true);
		gate = chunk.GetComponentInChildren<Gate>();
		// The character is put 3 units straight above the gate, so the gate is opened only three
		// frames before the fall reaches it.
		Play.game.character.transform.position = gate.transform.position + new Vector3(0f, 3f, 0f);
		gate.open();
		Play.frames(3);
		fallFor(100);
		Assert.Equal(0, Play.game.character.deadTimer);
	}

	[Fact]
	public void AJumppadLaunchesThePlayerTheWayItFaces()
	{
		// The angles pair with the directions by index: rotating the pad about z by 90 turns its
		// up side to face left (-1, 0), and 270 makes it face right (1, 0).
		float[] angles = { 0f, 90f, 180f, 270f };
		Vector2[] directions = { new Vector2(0f, 1f), new Vector2(-1f, 0f), new Vector2(0f, -1f), new Vector2(1f, 0f) };
		for (int i = 0; i < 4; i++)
		{
			Play.startRun();
			Chunk chunk = Play.chunkBelow("ch_t2_MM_jumpy_mine");
			Jumppad pad = chunk.GetComponentInChildren<Jumppad>();
			pad.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angles[i]));
			Play.frames(1);
			// The player falls onto the upward pad from the chunk's top, as in play; it comes at the others from in front.
			if (i > 0)
			{
				// The character starts 1.7 units in front of the pad and moves toward it at 10
				// units per second.
				Play.game.character.transform.position = pad.transform.position + (Vector3)(directions[i] * 1.7f);
				Play.body.velocity = directions[i] * -10f;
			}
			// A nonzero noSpeedCapTimer marks the launch, so the loop stops on the launch frame.
			for (int f = 0; f < 120 && Play.game.character.noSpeedCapTimer == 0; f++)
			{
				Play.frames(1);
			}
			Vector2 v = Play.body.velocity;
			// The dot product is the speed along the pad's facing, checked to one decimal place.
			// For the 270 pad, facing (1, 0), v.x alone must be 45.
			Assert.Equal(45f, v.x * directions[i].x + v.y * directions[i].y, 1);
			// Because the loop stops on the launch frame, the timer still holds its starting value
			// of 50.
			Assert.Equal(50, Play.game.character.noSpeedCapTimer);
		}

		// From behind, nothing happens.
		Play.startRun();
		Jumppad behind = Play.chunkBelow("ch_t2_MM_jumpy_mine").GetComponentInChildren<Jumppad>();
		// Here the character is 1.2 units below an upward-facing pad, moving up into its back
		// side.
		Play.game.character.transform.position = behind.transform.position + new Vector3(0f, -1.2f, 0f);
		Play.body.velocity = new Vector2(0f, 5f);
		Play.frames(2);
		Assert.True(Play.body.velocity.y < 45f);
	}

	[Fact]
	public void AGoopDripsChainsShareOneItemThatFollowsItsWall()
	{
		Play.startRun();
		Chunk chunk = Play.chunkBelow("ch_t3_LL_1");
		GoopDrip goop = chunk.GetComponentInChildren<GoopDrip>();
		Play.frames(2);
		// Both drips in the chain return the same AttachedItem instance.
		AttachedItem item = goop.goopDrips[0].getAttachedItem();
		Assert.Same(item, goop.goopDrips[1].getAttachedItem());
		Play.frames(10);
		// After 10 more frames, the item's inflateValue matches the chunk's last shape.
		Assert.Equal(chunk.shapes[chunk.shapes.Count - 1].inflateValue, item.inflateValue);
		Assert.True(item.inflateValue > 0.5f);
	}
}
