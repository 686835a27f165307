/*
 * Plays the ending cutscene as a timeline of FixedUpdate ticks, with each sound or state change
 * firing at a set tick. It reports achievements at tick 400, swaps to the end card at 510 and
 * returns to the game scene at 800. A tap after tick 510 skips the wait, and both exits set
 * firstGameFromEnding first.
 */
using UnityEngine;

public class Ending : MonoBehaviour
{
	public GameObject cutScene;

	public GameObject theEnd;

	public GameObject questionMark;

	private int timer;

	private void Start()
	{
		Application.targetFrameRate = 60;
		// Resets the time scale so that the tick-driven timeline runs at normal speed.
		Time.timeScale = 1.0f;
		Transition.getSharedInstance().skipOut();
	}

	private void FixedUpdate()
	{
		// The rings at ticks 0 and 88 are quiet; from tick 176 on they play louder.
		if (this.timer % 88 == 0)
		{
			if (this.timer < 120)
			{
				SoundManager.getInstance().playSound("telephone", 0.3f, false);
			}
			else
			{
				SoundManager.getInstance().playSound("telephone", 0.7f, false);
			}
		}
		// The keyboard plays every 48 ticks.
		if (this.timer % 48 == 0)
		{
			SoundManager.getInstance().playSound("keyboard", 0.5f, false);
		}
		if (this.timer == 170)
		{
			SoundManager.instance.playSound("pain 1", 0.7f, false);
		}
		if (this.timer == 60)
		{
			SoundManager.getInstance().playSound("printer1", 0.5f, false);
		}
		if (this.timer == 240)
		{
			SoundManager.getInstance().playSound("printer2", 0.5f, false);
		}
		if (this.timer == 450)
		{
			SoundManager.getInstance().playSound("printer2", 0.5f, false);
		}
		// Achievements are reported during the cutscene. The game's continues were saved in
		// GlobalSettings before the scene switch.
		if (this.timer == 400)
		{
			Achievements.report(Achievements.ACHIEVEMENTS.BACK_TO_WORK);
			if (GlobalSettings.getSharedInstance().usedContinuesBeforeEnding == 0)
			{
				Achievements.report(Achievements.ACHIEVEMENTS.DEEP_DREAM);
			}
		}
		this.timer++;
		if (this.timer == 510)
		{
			this.cutScene.SetActive(false);
			this.theEnd.SetActive(true);
		}
		if (this.timer > 600)
		{
			// From tick 601 the question mark eases toward x = 8 by a third of the gap each tick.
			// Once the mark is under x = 9, the end card moves by the step that is left after the
			// mark's move.
			float targetX = 8f;
			this.questionMark.transform.position += new Vector3((targetX - this.questionMark.transform.position.x) / 3f, 0f, 0f);
			if (this.questionMark.transform.position.x < 9f)
			{
				this.theEnd.transform.position += new Vector3((targetX - this.questionMark.transform.position.x) / 3f, 0f, 0f);
			}
		}
		if (this.timer == 800)
		{
			GlobalSettings.getSharedInstance().firstGameFromEnding = true;
			Transition.instance.fadeIn("game", Transition.TYPE.NONE);
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && this.timer > 510)
		{
			GlobalSettings.getSharedInstance().firstGameFromEnding = true;
			Transition.instance.fadeIn("game", Transition.TYPE.NONE);
		}
	}
}
