/*
 * Checks how the level is built: how chunks join, how target difficulty rises, rules for special
 * templates, theme end pieces and the funnel. The choose and target helpers call GameController's
 * chooseNextChunk through reflection. MethodInfo.Invoke writes ref and out results back into the
 * argument array, so slot 1 returns whether the chunk is flipped and slot 3 returns the target
 * difficulty. target sets the theme, build score and loop count before each call; the other tests
 * rely on state left by Play.startRun or Play.chunkBelow.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
	private static readonly ChunkTemplate.JUNCTION MIDDLE = ChunkTemplate.JUNCTION.MIDDLE;

	private static ChunkTemplate choose(Chunk previous, ref bool flipped)
	{
		// The slots after previous are placeholders that the call overwrites; only slot 1 is read
		// here.
		object[] arguments = { previous, false, false, 0f };
		ChunkTemplate chosen = (ChunkTemplate)Play.call(Play.game, "chooseNextChunk", arguments);
		flipped = (bool)arguments[1];
		return chosen;
	}

	private static float target(int theme, int built, int loops)
	{
		// The three fields are set before the call because chooseNextChunk reads them to work out
		// the target. For example, theme 0 with build score 7 and no loops gives 2.
		Play.game.nextBuildingTheme = theme;
		Play.game.chunkBuildScoreInLevel = built;
		Play.game.totalLoops = loops;
		object[] arguments = { Play.game.chunks[1], false, false, 0f };
		Play.call(Play.game, "chooseNextChunk", arguments);
		return (float)arguments[3];
	}

	[Fact]
	public void TheLevelIsBuiltAheadFromJoiningChunksAndSwitchedOffBehind()
	{
		Play.startRun();
		Play.frames(1500);
		List<Chunk> chunks = Play.game.chunks;
		Assert.True(chunks.Count > 20);
		for (int i = 1; i < chunks.Count; i++)
		{
			ChunkTemplate previous = chunks[i - 1].template;
			ChunkTemplate next = chunks[i].template;
			// Each chunk sits exactly 30 units below the one before.
			Assert.Equal(chunks[i - 1].chunkYPos - 30f, chunks[i].chunkYPos);
			// Two junction templates never follow each other.
			Assert.False(previous.isJunction && next.isJunction);
			if (previous.bottomJunction == MIDDLE)
			{
				Assert.True(next.topJunction == MIDDLE || next.topJunction == ChunkTemplate.JUNCTION.END_THEME_MIDDLE);
			}
			else
			{
				// The next chunk's entry is on the side where the last one leaves, once flips are counted.
				bool exitLeft = (previous.bottomJunction == ChunkTemplate.JUNCTION.LEFT) != chunks[i - 1].flipped;
				// The XOR with flipped mirrors a side. A left-exit chunk that is flipped leaves on
				// the right, so the next chunk must enter on the right: either a left-entry
				// template that is flipped or a right-entry one that is not.
				bool entryLeft = (next.topJunction == ChunkTemplate.JUNCTION.LEFT || next.topJunction == ChunkTemplate.JUNCTION.END_THEME_LEFT) != chunks[i].flipped;
				Assert.Equal(exitLeft, entryLeft);
			}
		}
		int current = Play.game.currentChunk;
		// Chunks two behind the current one are switched off; the current chunk and the next stay
		// active.
		Assert.False(chunks[current - 2].gameObject.activeSelf);
		Assert.True(chunks[current].gameObject.activeSelf && chunks[current + 1].gameObject.activeSelf);
	}

	[Fact]
	public void TheTargetDifficultyRisesThroughEachThemeWithItsFloors()
	{
		Play.startRun();
		// Each theme starts at its own floor (1, 2.2, 2.5, 3) and rises with build score. Theme 1
		// reaches 5 by 19 and theme 3 by 29; after one loop, theme 0 already starts at 3.
		Assert.Equal(1f, target(0, 0, 0));
		Assert.Equal(2f, target(0, 7, 0));
		Assert.Equal(2.2f, target(1, 0, 0));
		Assert.Equal(5f, target(1, 19, 0));
		Assert.Equal(2.5f, target(2, 0, 0));
		Assert.Equal(3f, target(3, 0, 0));
		Assert.Equal(5f, target(3, 29, 0));
		Assert.Equal(3f, target(0, 0, 1));
	}

	[Fact]
	public void ThePotsOnlyChunkNeverFollowsItselfAndTheFirstHiddenSpikeIsRemembered()
	{
		Play.startRun();
		ChunkTemplate potsOnly = Play.game.chunkTemplates[0].chunkTemplatesMiddle[Play.game.indexPotsOnlyChunk];
		Chunk previous = Play.chunkBelow(potsOnly.name);
		bool flipped = false;
		for (int i = 0; i < 200; i++)
		{
			// The build score is reset before every draw, so all 200 draws happen under the same
			// early conditions.
			Play.game.chunkBuildScoreInLevel = 0;
			Assert.NotSame(potsOnly, choose(previous, ref flipped));
		}
		Assert.False(Play.game.hasSeenHiddenSpikes);
		previous = Play.chunkBelow("ch_LL_1");
		ChunkTemplate chosen = null;
		// The loop stops as soon as the flag is set, so chosen holds the template that set it.
		for (int i = 0; i < 2000 && !Play.game.hasSeenHiddenSpikes; i++)
		{
			Play.game.chunkBuildScoreInLevel = 10;
			chosen = choose(previous, ref flipped);
		}
		Assert.Same(Play.game.chunkTemplates[0].chunkTemplatesSide[Play.game.indexFirstHiddenSpikesChunk], chosen);
	}

	[Fact]
	public void AThemeEndsWithItsEndPieceAndTheFourthWrapsToTheFirst()
	{
		Play.startRun();
		bool flipped = false;
		Play.game.nextBuildingTheme = 3;
		Play.game.chunkBuildScoreInLevel = 30;
		// Theme 3 with build score 30 yields the middle end piece. Choosing it resets the build
		// score and wraps the next theme to 0.
		Chunk end = Chunk.create(choose(Play.chunkBelow("ch_MM_1"), ref flipped), -500f, false, false, false, 1f);
		Assert.Same(Play.game.chunkTemplateEndThemeMiddle, end.template);
		Assert.Equal(0, Play.game.nextBuildingTheme);
		Assert.Equal(0, Play.game.chunkBuildScoreInLevel);
		// The chunk after an end piece is theme 0's first middle template, and choosing it sets
		// buildingTheme.
		Assert.Same(Play.game.chunkTemplates[0].chunkTemplatesMiddle[0], choose(end, ref flipped));
		Assert.Equal(0, Play.game.buildingTheme);

		// Leaving on the right, the left-entry end piece is flipped.
		Play.game.nextBuildingTheme = 1;
		Play.game.chunkBuildScoreInLevel = 20;
		// ch_LL_1 placed flipped exits on the right, so the left-entry end piece comes back
		// flipped. The next theme moves from 1 to 2.
		Assert.Same(Play.game.chunkTemplateEndThemeLeft, choose(Play.chunkBelow("ch_LL_1", false, true), ref flipped));
		Assert.True(flipped);
		Assert.Equal(2, Play.game.nextBuildingTheme);
	}

	[Fact]
	public void TheFunnelChangesThemeAndAfterTheFourthLeadsToTheEnding()
	{
		Play.startRun();
		// With chunkscores at 1 for each of the four entries, the run reaches the ending within
		// 3000 frames.
		Play.game.chunkscores = new int[] { 1, 1, 1, 1 };
		for (int i = 0; i < 3000 && Engine.scene == "game"; i++)
		{
			Play.frames(1);
		}
		Assert.Equal("ending", Engine.scene);
		Assert.Contains("PRISON_VAULT", GameServices.unlockedAchievements);
		Assert.True(Play.logged("sound laugh1 0.8"));
		// Reaching the ending makes level 3 available.
		Assert.True(GlobalSettings.instance.getLevelAvailable(3));
	}

	[Fact]
	public void AfterTheFirstLoopTheFunnelOnlyLoopsTheThemes()
	{
		Play.startRun();
		Play.game.chunkscores = new int[] { 1, 1, 1, 1 };
		// Starting at one loop, the next funnel raises totalLoops to 2 and unlocks
		// DREAM_WITHIN_A_DREAM. The game scene then keeps running instead of loading the ending.
		Play.game.totalLoops = 1;
		for (int i = 0; i < 1500 && Play.game.totalLoops < 2; i++)
		{
			Play.frames(1);
		}
		Assert.Contains("DREAM_WITHIN_A_DREAM", GameServices.unlockedAchievements);
		Play.frames(100);
		Assert.Equal("game", Engine.scene);
	}
}
