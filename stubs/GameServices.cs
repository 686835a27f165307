// Stand-in for the native bridge to the outside services: analytics, video and interstitial ads, billing, sign-in,
// games services (leaderboard, achievements) and sharing. None can be had here: each call is recorded and logged.
// Billing always answers unpaid; ads count as removed only when a test's own call says so.
using System.Collections.Generic;
using UnityEngine;

public static class GameServices
{
	public static readonly List<string> screenViews = new List<string>();

	public static readonly List<string> events = new List<string>();

	public static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

	public static readonly List<string> unlockedAchievements = new List<string>();

	private static bool videoAdReady;

	private static bool adsRemoved;

	private static bool signedIn;

	private static void record(string what)
	{
		Debug.Log("services: " + what);
	}

	public static void StartGoogleAnalytics(string trackingId)
	{
		record("analytics started");
	}

	public static void TrackScreenView(string screen)
	{
		screenViews.Add(screen);
		record("screen view " + screen);
	}

	public static void TrackEvent(string category, string action, string label)
	{
		events.Add(category + ": " + action);
		record("event " + category + ": " + action);
	}

	public static void TrackEventWithValue(string category, string action, string label, int value)
	{
		events.Add(category + ": " + action + " " + label + " " + value);
		record("event " + category + ": " + action + " " + label + " " + value);
	}

	public static void LoadVideoAd(string appId)
	{
		videoAdReady = true;
		record("video ad loaded");
	}

	public static bool IsVideoAdAvailable()
	{
		return videoAdReady;
	}

	/// <summary>Uses the ready ad and, as the native plugin does, tells the AdsManager object that it finished.</summary>
	public static void ShowVideoAd()
	{
		if (!videoAdReady)
		{
			record("no video ad ready");
			return;
		}
		videoAdReady = false;
		record("video ad shown");
		GameObject.Find("AdsManager")?.SendMessage("OnVideoAdFinished");
	}

	public static void LoadInterstitialAd()
	{
		record("interstitial ad loaded");
	}

	public static void ShowInterstitialAd()
	{
		record("interstitial ad shown");
	}

	public static void FetchInAppProducts()
	{
		record("in-app products fetched");
	}

	public static void RemoveAdsInApp()
	{
		record("remove ads asked: not bought");
	}

	public static void Purchase(string productId)
	{
		record("purchase " + productId + " asked: not bought");
	}

	public static bool IsAdsRemoved()
	{
		return adsRemoved;
	}

	/// <summary>For a test's own call only: nothing in the game or the start sets this.</summary>
	public static void SetAdsRemovedForTest(bool removed)
	{
		adsRemoved = removed;
	}

	public static bool IsPlayerSignedIn()
	{
		return signedIn;
	}

	public static void SignIn()
	{
		signedIn = true;
		record("signed in");
	}

	public static void ForceSignOut()
	{
		signedIn = false;
		record("signed out");
		GoogleSignoutListener.onSignedOut();
	}

	public static void SubmitScore(string leaderboardId, int score)
	{
		bestScores.TryGetValue(leaderboardId, out int best);
		bestScores[leaderboardId] = score > best ? score : best;
		record("score " + score + " submitted to " + leaderboardId);
	}

	public static void ShowLeaderboard(string leaderboardId)
	{
		bestScores.TryGetValue(leaderboardId, out int best);
		record("leaderboard " + leaderboardId + ": best " + best);
	}

	public static void UnlockAchievement(string achievementId)
	{
		if (!unlockedAchievements.Contains(achievementId))
		{
			unlockedAchievements.Add(achievementId);
		}
		record("achievement " + achievementId);
	}

	public static void ShowAchievements()
	{
		record("achievements: " + string.Join(", ", unlockedAchievements));
	}

	public static void SocialShareWithScreenshot(string kind, string text)
	{
		record("share " + text);
	}

	/// <summary>Forgets everything, for a host starting afresh.</summary>
	public static void Reset()
	{
		screenViews.Clear();
		events.Clear();
		bestScores.Clear();
		unlockedAchievements.Clear();
		videoAdReady = false;
		adsRemoved = false;
		signedIn = false;
	}
}
