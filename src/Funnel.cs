/*
 * Watches the character fall through this funnel and runs a timed sequence once it drops 14 units
 * below it. On the first loop of theme 0 the sequence leads to the ending scene. Otherwise it adds
 * reverb, rebuilds the current theme and counts loops, and the reverb is removed at 94 units
 * below.
 */
using UnityEngine;

public class Funnel : MonoBehaviour
{
	private bool goToEnding;

	private int enterTimer;

	/// <summary>
	/// Stays true until the character has been at or above the trigger line, so a character that
	/// starts below it cannot trigger the sequence.
	/// </summary>
	private bool startedInside = true;

	private void FixedUpdate()
	{
		if (GameController.instance.character.transform.position.y >= base.transform.position.y - 14f)
		{
			this.startedInside = false;
		}
		// enterTimer is not reset here, so the sequence runs once per funnel.
		if (GameController.instance.character.transform.position.y < base.transform.position.y - 14f && !this.startedInside && this.enterTimer == 0)
		{
			this.enterTimer = 1;
			if (GameController.instance.buildingTheme == 0 && GameController.instance.totalLoops == 0)
			{
				this.goToEnding = true;
			}
		}
		if (this.enterTimer > 0)
		{
			this.enterTimer++;
			if (this.enterTimer == 2 && !this.goToEnding)
			{
				SoundManager.instance.addReverbFilter();
				SoundManager.instance.fadeOutMusic(0.22f, 0.03f);
			}
			if (this.enterTimer == 20)
			{
				if (this.goToEnding)
				{
					// Score, ad and continue state go into GlobalSettings because the scene is
					// about to change.
					GlobalSettings.getSharedInstance().scoreAtEnding = GameController.instance.score;
					Transition.instance.fadeIn("ending", Transition.TYPE.FADING);
					SoundManager.getInstance().fadeOutMusic(0f, 0.006f);
					GlobalSettings.getSharedInstance().hasWatchedAdBeforeEnding = GameController.instance.continuePopup.hasWatchedAd;
					GlobalSettings.getSharedInstance().usedContinuesBeforeEnding = GameController.instance.usedContinues;
				}
				if (GameController.instance.buildingTheme == 0)
				{
					GameController.instance.totalLoops++;
					if (GameController.instance.totalLoops == 2)
					{
						Achievements.report(Achievements.ACHIEVEMENTS.DREAM_WITHIN_A_DREAM);
					}
				}
			}
			if (this.enterTimer == 40 && !this.goToEnding)
			{
				GameController.instance.changeTheme(GameController.instance.buildingTheme);
			}
			if (this.enterTimer == 40 && !this.goToEnding)
			{
				SoundManager.instance.playVoice("laugh1", 0.8f, 120);
			}
			if (this.enterTimer == 85 && this.goToEnding)
			{
				GameController.instance.character.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			// For theme 0, totalLoops was already raised at tick 20, so here the title is set for
			// other themes on their first loop.
			if (this.enterTimer == 120 && GameController.instance.totalLoops == 0)
			{
				GameController.instance.levelTitleTimer = 1;
			}
		}
		if (GameController.instance.character.transform.position.y < base.transform.position.y - 94f && Camera.main.GetComponent<AudioReverbFilter>() != null)
		{
			SoundManager.instance.removeReverbFilter();
			SoundManager.instance.fadeOutMusic(0.8f, 0.07f);
		}
	}
}
