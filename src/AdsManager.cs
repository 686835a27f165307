using UnityEngine;

/// <summary>
/// The game's side of the ads, on the object named AdsManager, which the video ad plugin messages when an ad was
/// watched to the end.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	private void Awake()
	{
		instance = this;
	}

	public bool AreAdsRemoved()
	{
		return GameServices.IsAdsRemoved();
	}

	public void LoadAd()
	{
		if (!this.AreAdsRemoved())
		{
			GameServices.LoadInterstitialAd();
		}
	}

	public void EndOfGame()
	{
		if (!this.AreAdsRemoved())
		{
			GameServices.ShowInterstitialAd();
		}
	}

	/// <summary>
	/// A watched video ad is the free continue: the popup closes, the character revives and the music comes back.
	/// </summary>
	private void OnVideoAdFinished()
	{
		GameController.instance.continuePopup.hasWatchedAd = true;
		GameController.instance.continuePopup.close();
		GameController.instance.character.revive(false);
		SoundManager.getInstance().playMusic("game", 0.8f, 0f);
	}
}
