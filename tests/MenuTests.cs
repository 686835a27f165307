/*
 * Checks the intro scene and the main menu: intro sound cues and tap skip, level browsing,
 * choosing and unlocking levels, the store fallback and the online buttons. SettingsTests saves
 * settings to a temporary prefs file and reads them back after a reload. openMenu loads the game
 * scene and writes the level 1 state before the menu's first frames. It then waits 20 frames so a
 * tap can skip the cut scene, taps, and returns the menu. The tests show state 1 as available but
 * locked and 2 as unlocked.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void IntroPlaysItsCuesThenLoadsTheTitle()
	{
		Play.load("intro");
		// After 239 frames all three cues have played and the intro is still showing; two more
		// frames load the title.
		Play.frames(239);
		Assert.True(Play.logged("sound rat 1") && Play.logged("sound deflate 0.3") && Play.logged("sound ralnozo 1"));
		Assert.Equal("intro", Engine.scene);
		Play.frames(2);
		Assert.Equal("TitleScreen", Engine.scene);
	}

	[Fact]
	public void IntroSkipsToTheTitleOnATap()
	{
		Play.load("intro");
		Play.frames(10);
		Play.run("tap 540 960");
		Assert.Equal("TitleScreen", Engine.scene);
		// A tap at frame 10 leaves before the first cue plays.
		Assert.False(Play.logged("sound rat 1"));
	}

	private static MainMenu openMenu(int level1State)
	{
		Play.load("game");
		// The state is written after the load but before any frame runs, so the menu sees it when
		// it builds.
		PlayerPrefs.SetInt("level1", level1State);
		Play.frames(20);
		Play.run("tap 540 960");
		Play.frames(2);
		return Play.game.mainMenu;
	}

	[Fact]
	public void BrowsingPreselectsANewLevelAndWrapsAround()
	{
		MainMenu menu = openMenu(1);
		// The available level whose price was never seen is preselected, with its exclamation mark and lock.
		Assert.Equal(1, menu.selectedLevel);
		Assert.True(menu.exclamationMark.activeSelf && menu.lock_go.activeSelf);
		Assert.True(Play.logged("sound new level 1"));
		Play.run("press left");
		// Level 0, the one in use, shows the halo; from there, left wraps to level 3, which shows
		// neither halo nor lock.
		Assert.Equal(0, menu.selectedLevel);
		Assert.True(menu.halo.activeSelf);
		Assert.False(menu.lock_go.activeSelf || menu.exclamationMark.activeSelf);
		Play.run("press left");
		Assert.Equal(3, menu.selectedLevel);
		Assert.False(menu.halo.activeSelf || menu.lock_go.activeSelf);
		// A locked level cannot be pressed.
		Play.run("press level select");
		Assert.False(menu.unlockPopup.gameObject.activeSelf);
		Play.run("press right");
		// Right from the last level wraps back to 0.
		Assert.Equal(0, menu.selectedLevel);
	}

	[Fact]
	public void ChoosingAnUnlockedLevelStartsAGameInItsTheme()
	{
		openMenu(2);
		Assert.Equal(0, Play.game.mainMenu.selectedLevel);
		Play.run("press right");
		Play.run("press level select");
		// Choosing a level stores it in PlayerPrefs at once; the game in that theme starts after
		// the 35-frame transition.
		Assert.Equal(1, PlayerPrefs.GetInt("selected level"));
		Play.frames(35);
		Assert.Equal(1, Play.game.theme);
		// Coming from the title the cut scene is skipped.
		Assert.Null(Play.game.cutScene);
		// Pressing the level in use does nothing.
		Play.frames(30);
		Play.run("press level select");
		Assert.False(Transition.instance.isPlaying());
	}

	[Fact]
	public void UnlockingALevelWithGemsSpendsThemAndStartsIt()
	{
		MainMenu menu = openMenu(1);
		GlobalSettings.getSharedInstance().addOrSpendGems(150);
		Play.run("press level select");
		Assert.True(menu.unlockPopup.gameObject.activeSelf);
		// The unlock price is 100, and opening the popup records that price 1 has been seen.
		Assert.Equal("100", menu.unlockPopup.price.GetComponent<TextMesh>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("has seen price 1"));
		// Time stops and a tap does not start a run while it is open.
		Play.frames(1);
		Assert.Equal(0f, Time.timeScale);
		Play.run("press unlock pay");
		// Paying takes the 100-gem price from the 150 added, leaving 50.
		Assert.Equal(50, GlobalSettings.instance.totalGems);
		Assert.True(GlobalSettings.instance.getLevelUnlocked(1));
		Play.frames(35);
		Assert.Equal(1, Play.game.theme);
	}

	[Fact]
	public void UnlockingWithoutEnoughGemsGoesToTheStoreAndClosingGivesTheMenuBack()
	{
		MainMenu menu = openMenu(1);
		Play.run("press level select");
		// With no gems, paying opens the store instead and leaves the level locked; the store's
		// buy press adds no gems here.
		Play.run("press unlock pay");
		Assert.True(Play.game.storePopup.gameObject.activeSelf);
		Assert.False(GlobalSettings.instance.getLevelUnlocked(1));
		Play.run("press store buy");
		Assert.Equal(0, GlobalSettings.instance.totalGems);
		Play.run("press store close");
		Assert.False(Play.game.storePopup.gameObject.activeSelf);
		Play.run("press level select");
		Assert.False(menu.unlockPopup.gameObject.activeSelf);

		menu = openMenu(1);
		Play.run("press level select");
		// Closing the unlock popup clears the exclamation mark, and browsing resumes from level 1.
		Play.run("press unlock close");
		Assert.False(menu.exclamationMark.activeSelf);
		Play.run("press right");
		Assert.Equal(2, menu.selectedLevel);
	}

	[Fact]
	public void OnlineButtonsAskTheServices()
	{
		openMenu(0);
		Play.run("press achievements");
		// The first achievements press signs the player in.
		Assert.True(GameServices.IsPlayerSignedIn());
		Achievements.report(Achievements.ACHIEVEMENTS.SCORE_5);
		Play.run("press achievements");
		Assert.True(Play.logged("services: achievements: SCORE_5"));
		GameServices.SubmitScore("LEADERBOARD_ID", 7);
		Play.run("press leaderboard");
		Assert.True(Play.logged("services: leaderboard LEADERBOARD_ID: best 7"));
		// The sign-in button signs out when already signed in and stores auto sign in as 0.
		Play.run("press sign in");
		Assert.False(GameServices.IsPlayerSignedIn());
		Assert.Equal(0, PlayerPrefs.GetInt("auto sign in"));
		Play.run("press remove ads");
		Assert.False(GameServices.IsAdsRemoved());
		Play.run("press more games");
		Assert.True(Play.logged("services: more games page asked for"));
		// None of these taps let the character go.
		Assert.True(Play.game.character.GetComponent<Rigidbody2D>().isKinematic);
	}
}

public class SettingsTests
{
	[Fact]
	public void GemsBestScoreAndLevelsAreSavedAndReadBack()
	{
		// Both loads use the same prefs file, so the second load reads back what the first one
		// saved.
		string path = System.IO.Path.GetTempFileName();
		Play.load("game", path);
		GlobalSettings settings = GlobalSettings.getSharedInstance();
		settings.addOrSpendGems(40);
		settings.setBestScore(9);
		settings.setLevelUnlocked(2);
		// A level's state never goes down.
		settings.setLevelAvailable(2);
		settings.setLevelAvailable(3);
		PlayerPrefs.SetInt("selected level", 2);
		PlayerPrefs.Save();

		Play.load("game", path);
		settings = GlobalSettings.getSharedInstance();
		Assert.Equal(40, settings.totalGems);
		Assert.Equal(9, settings.bestScore);
		Assert.Equal(2, settings.selectedLevel);
		Assert.True(settings.getLevelUnlocked(0) && settings.getLevelUnlocked(2));
		Assert.True(settings.getLevelAvailable(3) && !settings.getLevelUnlocked(3));
		// Level 1 was never set and stays unavailable, while level 0 reads as unlocked without
		// being set.
		Assert.False(settings.getLevelAvailable(1));
		settings.unlockAll();
		Assert.True(settings.getLevelUnlocked(1) && settings.getLevelUnlocked(3));
		// The temporary prefs file is removed so no state carries over to other tests.
		System.IO.File.Delete(path);
	}
}
