/*
 * Startup splash. Start initialises sign-in, in-app products, analytics and the video ad, then
 * plays the animation. FixedUpdate fires sound cues at set ticks and moves to the title scene at
 * tick 240, and a click skips there at once.
 */
using GAF.Core;
using UnityEngine;

public class RalnozoIntro : MonoBehaviour
{
	public GAFMovieClip anim;

	private int timer;

	private void Start()
	{
		Application.targetFrameRate = 60;
		if (GameCenterSingleton.Instance != null)
		{
			GameCenterSingleton.Instance.Initialize();
		}
		GoogleSignoutListener.init();
		if (GoogleSignoutListener.autoSignIn)
		{
			GoogleSignoutListener.signIn();
		}
		GameServices.FetchInAppProducts();
		GameServices.StartGoogleAnalytics("ANALYTICS_TRACKING_ID");
		GameServices.LoadVideoAd("VIDEO_AD_APP_ID");
		// The result is discarded; the call is made here for its side effect, before the timed
		// cues start.
		SoundManager.getInstance();
		this.anim.play();
	}

	private void FixedUpdate()
	{
		this.timer++;
		if (this.timer == 65)
		{
			SoundManager.getInstance().playSound("rat", 1f, false);
		}
		if (this.timer == 120)
		{
			SoundManager.getInstance().playSound("inflate", 1f, false);
		}
		if (this.timer == 139)
		{
			SoundManager.getInstance().playSound("deflate", 0.3f, false);
		}
		if (this.timer == 150)
		{
			SoundManager.getInstance().playSound("rat2", 1f, false);
		}
		if (this.timer == 180)
		{
			SoundManager.getInstance().playSound("ralnozo", 1f, false);
		}
		if (this.timer == 240)
		{
			Transition.instance.fadeIn("TitleScreen", Transition.TYPE.NONE);
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Transition.instance.fadeIn("TitleScreen", Transition.TYPE.NONE);
		}
	}
}
