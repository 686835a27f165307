/*
 * Tests of the popup that opens when the character dies mid-run, driven by a Play helper that
 * starts runs, lets frames pass and replays named inputs such as "press continue pay" or "key
 * Escape". Each test starts a run and sets up gems, score or ad state. It then kills the character
 * through dieAndWait and checks the popup's buttons and price, the gem balance, the continue count
 * and the character's deadTimer. It also checks what GameServices and the log recorded. A
 * deadTimer of 0 is read as revived, and above 0 as still dead.
 */
using UnityEngine;
using Xunit;

public class ContinueTests
{
	/// <summary>
	/// Shared death step: replays "release", kills the character directly, lets 40 frames pass
	/// before the popup is checked, and returns the game's popup field whether it is showing or
	/// not.
	/// </summary>
	private static ContinuePopup dieAndWait()
	{
		Play.run("release");
		Play.game.character.die();
		Play.frames(40);
		return Play.game.continuePopup;
	}

	private static string cost(ContinuePopup popup)
	{
		return popup.cost.GetComponent<TextMesh>().text;
	}

	[Fact]
	public void DyingOpensTheContinuePopupAndPayingRevives()
	{
		Play.startRun();
		Play.game.changeScore(3);
		GlobalSettings.instance.addOrSpendGems(20);
		ContinuePopup popup = dieAndWait();
		Assert.True(popup.gameObject.activeSelf && Play.game.darkOverlay.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// With 20 gems and no continue used yet, the first price is 15, so paying leaves 20 - 15 =
		// 5 gems.
		Assert.Equal("15", cost(popup));
		Assert.Equal(3, GlobalSettings.instance.bestScore);
		Play.run("press continue pay");
		Assert.Equal(5, GlobalSettings.instance.totalGems);
		Assert.Equal(1, Play.game.usedContinues);
		Assert.Equal(0, Play.game.character.deadTimer);
		Assert.False(popup.gameObject.activeSelf);
		// Right after paying, only the popup, gems and counters are checked; two more frames pass
		// before physics and time scale are expected back.
		Play.frames(2);
		Assert.False(Play.body.isKinematic);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ThePriceDoublesWithEachPaidContinueUpTo240()
	{
		Play.startRun();
		// Each paid continue doubles the price from 15 until it stops at 240, so the sixth costs
		// the same as the fifth.
		int[] prices = { 15, 30, 60, 120, 240, 240 };
		foreach (int price in prices)
		{
			// Exactly the price is granted each round, so a balance of 0 after paying shows that
			// precisely the shown cost was taken.
			GlobalSettings.instance.addOrSpendGems(price);
			Assert.Equal(price.ToString(), cost(dieAndWait()));
			Play.run("press continue pay");
			Assert.Equal(0, GlobalSettings.instance.totalGems);
		}
		Assert.Equal(6, Play.game.usedContinues);
	}

	[Fact]
	public void WithoutEnoughGemsTheStoreOpensAndClosingItReturnsToThePopup()
	{
		Play.startRun();
		ContinuePopup popup = dieAndWait();
		Play.run("press continue pay");
		Assert.True(Play.game.storePopup.gameObject.activeSelf);
		Assert.False(popup.gameObject.activeSelf);
		// Opening the store instead of paying does not revive: deadTimer stays above zero.
		Assert.True(Play.game.character.deadTimer > 0);
		Play.run("press store buy");
		Assert.True(Play.logged("services: purchase gems asked: not bought"));
		Play.run("press store close");
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(StorePopup.PROVENANCE.MENU, Play.game.storePopup.provenance);
	}

	[Fact]
	public void WatchingAVideoAdContinuesOnce()
	{
		Play.startRun();
		// With a video ad loaded before dying, neither the unavailable marker nor the
		// free-continue button is shown.
		GameServices.LoadVideoAd("test");
		ContinuePopup popup = dieAndWait();
		Assert.False(popup.adUnavailable.activeSelf);
		Assert.False(popup.freeContinueButton.gameObject.activeSelf);
		Play.run("press watch ad");
		Assert.True(popup.hasWatchedAd);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(0, Play.game.character.deadTimer);
		// An ad continue revives without adding to usedContinues.
		Assert.Equal(0, Play.game.usedContinues);
		Assert.True(Play.logged("sound game 0.8"));
		// A second death in the same run finds the ad used up: the marker shows and pressing watch
		// leaves the character dead.
		dieAndWait();
		Assert.True(popup.adUnavailable.activeSelf);
		Play.run("press watch ad");
		Assert.True(Play.game.character.deadTimer > 0);
	}

	[Fact]
	public void WithAdsRemovedAOneTimeFreeContinueReplacesTheAd()
	{
		Play.startRun();
		GameServices.SetAdsRemovedForTest(true);
		ContinuePopup popup = dieAndWait();
		Assert.False(popup.watchButton.gameObject.activeSelf);
		Assert.False(popup.freeContinueUnavailable.activeSelf);
		// A few frames pass before the button's sprite is expected to be one of
		// freeContinueSprites.
		Play.frames(3);
		Assert.Contains(popup.freeContinueButton.spriteRenderer.sprite, popup.freeContinueSprites);
		Play.run("press free continue");
		Assert.Equal(0, Play.game.character.deadTimer);
		Assert.True(popup.hasWatchedAd);
		dieAndWait();
		Assert.True(popup.freeContinueUnavailable.activeSelf);
		Play.run("press free continue");
		Assert.True(Play.game.character.deadTimer > 0);
		Play.run("press continue close");
		// With ads removed, closing the popup logs no interstitial, unlike the closing test, where
		// one is logged.
		Assert.False(Play.logged("services: interstitial ad shown"));
	}

	[Fact]
	public void ClosingThePopupEndsTheRunWithItsScore()
	{
		// Each score is at the low end of its bucket, and a score of 0 is expected under "score
		// 1-4".
		int[] scores = { 0, 5, 10, 15, 20, 30 };
		string[] buckets = { "score 1-4", "score 5-9", "score 10-14", "score 15-19", "score 20-29", "score 30+" };
		for (int i = 0; i < scores.Length; i++)
		{
			Play.startRun();
			Play.game.changeScore(scores[i]);
			dieAndWait();
			// Even rounds close by the button and odd rounds by Escape, so both ways of ending are
			// held to the same bucket rule.
			Play.run(i % 2 == 0 ? "press continue close" : "key Escape");
			Assert.Equal(buckets[i], GameServices.screenViews[GameServices.screenViews.Count - 1]);
		}
		Assert.Equal(30, GameServices.bestScores["LEADERBOARD_ID"]);
		Assert.True(Play.logged("services: interstitial ad shown"));
		Assert.Contains("continue popup: closed popup", GameServices.events);
		// After 35 more frames the scene is "game" again with the score at 0, while the best score
		// of 30 remains.
		Play.frames(35);
		Assert.Equal("game", Engine.scene);
		Assert.Equal(0, Play.game.score);
		Assert.Equal(30, GlobalSettings.instance.bestScore);
	}

	[Fact]
	public void SharingSendsTheScore()
	{
		Play.startRun();
		Play.game.changeScore(7);
		dieAndWait();
		Play.frames(60);
		Play.run("press share");
		// The spaces around 7 keep a score of 17 or 70 from matching.
		Assert.Contains(Engine.log, line => line.StartsWith("services: share ") && line.Contains(" 7 "));
	}
}
