using UnityEngine;
using Xunit;

public class EndingTests
{
	[Fact]
	public void TheEndingShowsTheEndCardThenTheGameGoesOnWithTheScore()
	{
		Play.startRun();
		GlobalSettings.instance.scoreAtEnding = 12;
		GlobalSettings.instance.usedContinuesBeforeEnding = 1;
		Engine.loadScene("ending");
		Ending ending = GameObject.Find("ending").GetComponent<Ending>();
		Play.frames(401);
		Assert.Contains("BACK_TO_WORK", GameServices.unlockedAchievements);
		// One continue was used before the ending: no DEEP_DREAM, whatever the old game scene's controller still holds.
		Assert.DoesNotContain("DEEP_DREAM", GameServices.unlockedAchievements);
		// A tap only skips once the end card shows.
		Play.run("tap 540 960");
		Assert.Equal("ending", Engine.scene);
		Play.frames(110);
		Assert.True(ending.theEnd.activeSelf);
		Assert.False(ending.cutScene.activeSelf);
		Play.run("tap 540 960");
		Assert.Equal("game", Engine.scene);
		Play.frames(2);
		Assert.Equal(12, Play.game.score);
		Assert.Equal(1, Play.game.totalLoops);
		Assert.Equal(1, Play.game.usedContinues);
		Assert.False(Play.game.cage.gameObject.activeSelf || Play.game.mainMenu.gameObject.activeSelf);
		Assert.False(Play.body.isKinematic);
		Assert.Same(Play.game.chunkTemplateEndThemeMiddle, Play.game.chunks[0].template);
		// The character starts in the end piece below its funnel: falling through it is no second loop.
		Play.frames(70);
		Assert.True(Play.game.character.transform.position.y < Play.game.chunks[0].chunkYPos - 30f);
		Assert.Equal(1, Play.game.totalLoops);
		Assert.DoesNotContain("DREAM_WITHIN_A_DREAM", GameServices.unlockedAchievements);
	}
}
