using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void TapAndHoldReleasesTheCharacterAndTheMenuSlidesAway()
	{
		Play.load("game");
		Play.frames(10);
		// Too early in the cut scene to skip it.
		Play.run("tap 540 960");
		Assert.NotNull(Play.game.cutScene);
		Play.frames(10);
		Play.run("tap 540 960");
		Play.frames(2);
		Assert.Null(Play.game.cutScene);
		Assert.True(Play.body.isKinematic);
		Play.run("hold 540 960");
		Play.frames(1);
		Assert.False(Play.body.isKinematic);
		Assert.True(Play.game.character.sprite_go.GetComponent<SpriteRenderer>().enabled);
		Assert.False(Play.game.cage.gameObject.activeSelf);
		Play.frames(40);
		Assert.False(Play.game.mainMenu.gameObject.activeSelf);
		Assert.True(Play.game.character.transform.position.y < -6f);
	}

	[Fact]
	public void TheCutSceneEndsByItselfAndTheCameraFollowsTheCharacter()
	{
		Play.load("game");
		Play.frames(150);
		Assert.Equal(43f, Camera.main.transform.position.x);
		Play.frames(70);
		Assert.Null(Play.game.cutScene);
		Play.run("hold 540 960");
		Play.frames(60);
		Assert.Equal(0f, shake(), 2);
		Assert.Equal(0f, Camera.main.transform.position.x);
		// A shake moves the camera off the character for a while, then settles.
		Play.game.screenShake(0.7f, 0.7f);
		float most = 0f;
		for (int i = 0; i < 10; i++)
		{
			Play.frames(1);
			most = Mathf.Max(most, Mathf.Abs(shake()));
		}
		Assert.True(most > 0.3f);
		Play.frames(20);
		Assert.Equal(0f, shake(), 2);
	}

	/// <summary>
	/// How far the camera is from 10 below the character as it was when the camera moved, before the physics step.
	/// </summary>
	private static float shake()
	{
		return Camera.main.transform.position.y - (Play.game.character.transform.position.y - Play.body.velocity.y / 60f - 10f);
	}

	[Fact]
	public void FallingThroughChunksScoresAndShowsANewBest()
	{
		Play.startRun();
		GlobalSettings.instance.setBestScore(1);
		Play.frames(300);
		int score = Play.game.score;
		Assert.True(score >= 3);
		Assert.Equal(score.ToString(), Play.game.scoreText.GetComponent<TextMesh>().text);
		Assert.True(Play.logged("sound score 0.35") && Play.logged("sound best score 1"));
		// Each chunk passed adds its score once: the built score less the chunks still below the character.
		Assert.True(Play.game.chunkBuiltScore > score);
	}

	[Fact]
	public void ScoreAchievementsAreReportedWhenTheRunEnds()
	{
		Play.startRun();
		Play.game.changeScore(10);
		Play.game.character.die();
		Play.frames(41);
		Assert.Contains("SCORE_10", GameServices.unlockedAchievements);
		Assert.DoesNotContain("SCORE_5", GameServices.unlockedAchievements);
	}

	[Fact]
	public void GemsAndDispensersPayGemsAndTheDispenserBreaksOnItsFifthHit()
	{
		Play.startRun();
		Play.chunkBelow("ch_MM_1");
		Play.frames(60);
		Assert.Equal(2, GlobalSettings.instance.totalGems);
		Assert.Equal("2", Play.game.gemText.GetComponent<TextMesh>().text);
		Play.chunkBelow("ch_MM_5");
		// The dispenser bounces the character up; each hit pays one gem.
		for (int i = 0; i < 1200 && Play.game.totalBrokenGemDispensers == 0; i++)
		{
			Play.frames(1);
		}
		Assert.Equal(7, GlobalSettings.instance.totalGems);
		Assert.Equal(1, Play.game.totalBrokenGemDispensers);
		Assert.True(Play.logged("sound break1 0.8"));
		Assert.Equal(7, Play.game.totalGemCollectedInRun);
	}

	[Fact]
	public void TouchingAWallMakesDustThatGoesAfterItsFrames()
	{
		Play.startRun();
		// Holding, the hidden spike is down and the character lands on the ledge under it.
		Play.chunkBelow("ch_RL_5");
		for (int i = 0; i < 200 && Play.game.dustParticles.Count == 0; i++)
		{
			Play.frames(1);
		}
		Assert.Single(Play.game.dustParticles);
		Assert.Equal(0, Play.game.character.deadTimer);
		GameObject dust = Play.game.dustParticles[0].go;
		Assert.True(dust.activeSelf);
		Play.frames(40);
		Assert.Empty(Play.game.dustParticles);
		Assert.False(dust.activeSelf);
	}

	[Fact]
	public void TheFpsLabelShowsWhilePlayingAndHidesWhileDead()
	{
		Play.startRun();
		Play.frames(60);
		Assert.Equal("60 fps", GUI.lastLabel);
		Play.game.character.die();
		GUI.Label(new Rect(), "cleared", new GUIStyle());
		Play.frames(2);
		Assert.Equal("cleared", GUI.lastLabel);
	}
}
