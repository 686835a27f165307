/*
 * Checks the pause menu. The cog, Escape and an app pause open it and freeze time; a dead
 * character or an open store blocks it. Restart reloads the game, and exit goes to the title. Each
 * case first releases the character and lets it fall for 40 frames.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
	[Fact]
	public void TheCogEscapeAndAppPauseOpenAndCloseThePauseMenu()
	{
		Play.startRun();
		Play.run("release");
		Play.frames(40);
		Play.run("press cog");
		Assert.True(Play.game.pauseMenu.isOpen());
		Play.frames(1);
		Assert.Equal(0f, Time.timeScale);
		// With timeScale at 0, ten frames leave the character's height unchanged.
		float y = Play.game.character.transform.position.y;
		Play.frames(10);
		Assert.Equal(y, Play.game.character.transform.position.y);
		Play.run("key Escape");
		Assert.False(Play.game.pauseMenu.isOpen());
		Play.run("pause");
		Assert.True(Play.game.pauseMenu.isOpen());
		Play.run("press pause continue");
		Assert.False(Play.game.pauseMenu.isOpen());
		Play.run("pause");
		Play.run("press pause restart");
		Play.frames(35);
		Assert.Equal("game", Engine.scene);
		// Unlike a start from the title, a restart plays the cut scene.
		Assert.NotNull(Play.game.cutScene);
	}

	[Fact]
	public void ExitGoesToTheTitleAndTheCogOnTheTitleReloadsIt()
	{
		Play.startRun();
		Play.run("release");
		Play.frames(40);
		Play.run("key Escape");
		Play.run("press pause exit");
		Play.frames(35);
		Assert.Equal("TitleScreen", Engine.scene);
		Play.frames(20);
		Play.run("press cog");
		Assert.False(Play.game.pauseMenu.isOpen());
		Assert.True(Transition.instance.isPlaying());
	}

	[Fact]
	public void NothingPausesWhileDeadOrInTheStore()
	{
		Play.startRun();
		Play.run("release");
		Play.frames(40);
		Play.game.character.die();
		Play.run("key Escape");
		Play.run("pause");
		Assert.False(Play.game.pauseMenu.isOpen());
		Play.frames(40);
		Play.run("press continue pay");
		Assert.True(Play.game.storePopup.gameObject.activeSelf);
		// Clearing the death alone is not enough to pause: the open store still blocks it.
		Play.game.character.deadTimer = 0;
		Play.run("press cog");
		Play.run("pause");
		Assert.False(Play.game.pauseMenu.isOpen());
	}
}
