/*
 * Title-screen level picker and service buttons. The first FixedUpdate without a cutscene lays out
 * the buttons and chooses a level to show. Later ticks run the idle animations, and once the
 * character's sprite is enabled they slide the menu away and deactivate it. Update reads the
 * arrows, the level button and the service buttons, and updateLevelSelect redraws the level
 * button, lock, exclamation mark and halo for selectedLevel. unlockLevel saves a newly unlocked
 * choice and starts the game.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public UnlockPopup unlockPopup;

	public GameObject centerFrame;

	public Sprite[] centerFrameSprites;

	public GameObject finger;

	public Sprite[] fingerSprites;

	public GameObject tapAndHold;

	public GameObject lock_go;

	public Sprite[] availableLevelSprites;

	public Sprite[] availableLevelDownSprites;

	public Sprite[] greyedLevelSprites;

	public Sprite[] lockSprites;

	public SimpleButton rightButton;

	public SimpleButton leftButton;

	public SimpleButton levelSelectButton;

	public SimpleButton achievementButton;

	public SimpleButton highscoreButton;

	public SimpleButton removeAdsButton;

	public SimpleButton moreRalnozoButton;

	public SimpleButton googleButton;

	public Sprite[] unlockFlashSprites;

	public LayerMask noClickMask;

	public GameObject noClickArea;

	public GameObject lockParticle1;

	public GameObject lockParticle2;

	public GameObject unlockFlash;

	public GameObject exclamationMark;

	public Sprite[] exclamationSprites;

	public GameObject halo;

	/// <summary>
	/// Position inside one 30-tick halo pulse.
	/// </summary>
	private int haloTimer;

	/// <summary>
	/// Level on show, 0 to 3; GlobalSettings keeps the saved choice until the level button confirms
	/// a change.
	/// </summary>
	public int selectedLevel;

	private int fingerAnimTimer;

	private int unlockTimer;

	private int timer;

	/// <summary>
	/// Starts counting once the character's sprite is enabled and is never cleared, so any nonzero
	/// value keeps the menu closing.
	/// </summary>
	private int closeTimer;

	private int centerFrameIndex;

	private bool hasInitialised;

	/// <summary>
	/// Alpha for the centre frame and the finger during the close.
	/// </summary>
	private float opacity = 1f;

	private void Start()
	{
	}

	/// <summary>
	/// Runs from FixedUpdate so it happens only after any cutscene has gone.
	/// </summary>
	private void init()
	{
		this.hasInitialised = true;
		// Both bottom buttons start at the camera's lower edge at z 5, ready to slide down on
		// close.
		this.removeAdsButton.transform.position = Camera.main.transform.position + new Vector3(0f, -Camera.main.orthographicSize, 5f);
		this.moreRalnozoButton.transform.position = Camera.main.transform.position + new Vector3(0f, -Camera.main.orthographicSize, 5f);
		this.googleButton.transform.position = Camera.main.transform.position + new Vector3(Camera.main.orthographicSize / CameraScaleController.instance.screenRatio - 8.5f, Camera.main.orthographicSize - 2.5f, 5f);
		this.selectedLevel = GlobalSettings.getSharedInstance().selectedLevel;
		// A level that is available, locked and whose price was never seen takes priority over the
		// saved choice. Levels 1, 2 and 3 are checked in that order and the first match wins.
		if (GlobalSettings.getSharedInstance().getLevelAvailable(1) && PlayerPrefs.GetInt("has seen price 1") == 0 && !GlobalSettings.getSharedInstance().getLevelUnlocked(1))
		{
			this.selectedLevel = 1;
		}
		else if (GlobalSettings.getSharedInstance().getLevelAvailable(2) && PlayerPrefs.GetInt("has seen price 2") == 0 && !GlobalSettings.getSharedInstance().getLevelUnlocked(2))
		{
			this.selectedLevel = 2;
		}
		else if (GlobalSettings.getSharedInstance().getLevelAvailable(3) && PlayerPrefs.GetInt("has seen price 3") == 0 && !GlobalSettings.getSharedInstance().getLevelUnlocked(3))
		{
			this.selectedLevel = 3;
		}
		this.updateLevelSelect();
		SoundManager.getInstance().fadeOutMusic(0.8f, 0.15f);
	}

	private void FixedUpdate()
	{
		if (GameController.instance.cutScene != null)
		{
			return;
		}
		if (!this.hasInitialised)
		{
			this.init();
		}
		this.timer++;
		// The lock advances one frame every two ticks and wraps over its array.
		this.lock_go.GetComponent<SpriteRenderer>().sprite = this.lockSprites[this.timer / 2 % this.lockSprites.Length];
		if (this.exclamationMark.activeInHierarchy)
		{
			// 16 frames, each held for three ticks, so the array needs at least 16 sprites.
			this.exclamationMark.GetComponent<SpriteRenderer>().sprite = this.exclamationSprites[this.timer / 3 % 16];
		}
		if (GameController.instance.character.sprite_go.GetComponent<SpriteRenderer>().enabled)
		{
			this.closeTimer++;
		}
		if (this.closeTimer > 0)
		{
			// 1 − 12 × 0.08 = 0.04, so the alpha passes 0 and is clamped on the 13th tick.
			this.opacity -= 0.08f;
			if (this.opacity < 0f)
			{
				this.opacity = 0f;
			}
			this.centerFrame.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, this.opacity);
			this.finger.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, this.opacity);
			this.tapAndHold.GetComponent<SpriteRenderer>().enabled = false;
			// Buttons slide 2 units per tick toward the screen edges they sit near.
			this.achievementButton.transform.position += new Vector3(-2f, 0f, 0f);
			this.highscoreButton.transform.position += new Vector3(2f, 0f, 0f);
			this.levelSelectButton.transform.position += new Vector3(0f, -2f, 0f);
			this.removeAdsButton.transform.position += new Vector3(0f, -2f, 0f);
			this.moreRalnozoButton.transform.position += new Vector3(0f, -2f, 0f);
			this.googleButton.transform.position += new Vector3(0f, 2f, 0f);
			float scoreTargetY = Camera.main.orthographicSize - 4.5f;
			// The score block drops 3 units lower when there are 1000 or more gems or the combined
			// text width is over 12.
			if (GlobalSettings.getSharedInstance().totalGems >= 1000 || GameController.instance.gemText.getTotalSize() + GameController.instance.scoreText.getTotalSize() > 12f)
			{
				scoreTargetY -= 3f;
			}
			// Eases a quarter of the remaining distance per tick, then snaps into place when
			// within 0.1.
			GameController.instance.scoreContainer.transform.localPosition += new Vector3(0f, (scoreTargetY - GameController.instance.scoreContainer.transform.localPosition.y) / 4f, 0f);
			if (Mathf.Abs(scoreTargetY - GameController.instance.scoreContainer.transform.localPosition.y) < 0.1f)
			{
				GameController.instance.scoreContainer.transform.localPosition = new Vector3(0f, scoreTargetY, 4.5f);
				if (this.lockParticle1 != null)
				{
					Particles.getSharedInstance().removeParticle(this.lockParticle1);
				}
				if (this.lockParticle2 != null)
				{
					Particles.getSharedInstance().removeParticle(this.lockParticle2);
				}
				this.unlockFlash.SetActive(false);
				// Deactivating the object stops both FixedUpdate and Update for the menu.
				base.gameObject.SetActive(false);
			}
		}
		else
		{
			// The finger cycles 12 frames of 5 ticks each over the 60-tick loop.
			int fingerFrame = this.fingerAnimTimer / 5 % 12;
			this.finger.GetComponent<SpriteRenderer>().sprite = this.fingerSprites[fingerFrame];
			this.fingerAnimTimer++;
			// "Tap and hold" is fully shown for ticks 1–23 and fades out in quarter steps over
			// ticks 24–27.
			if (this.fingerAnimTimer == 1)
			{
				this.tapAndHold.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			}
			if (this.fingerAnimTimer == 24)
			{
				this.tapAndHold.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.75f);
			}
			if (this.fingerAnimTimer == 25)
			{
				this.tapAndHold.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
			}
			if (this.fingerAnimTimer == 26)
			{
				this.tapAndHold.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.25f);
			}
			if (this.fingerAnimTimer == 27)
			{
				this.tapAndHold.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			}
			if (this.fingerAnimTimer == 60)
			{
				this.fingerAnimTimer = 0;
			}
			// The frame index climbs to 6 while the finger timer is 24 or more and falls back to 0
			// below that, one step per tick.
			if (this.fingerAnimTimer >= 24)
			{
				this.centerFrameIndex++;
				if (this.centerFrameIndex > 6)
				{
					this.centerFrameIndex = 6;
				}
			}
			else
			{
				this.centerFrameIndex--;
				if (this.centerFrameIndex < 0)
				{
					this.centerFrameIndex = 0;
				}
			}
			this.centerFrame.GetComponent<SpriteRenderer>().sprite = this.centerFrameSprites[this.centerFrameIndex];
		}
		if (this.unlockTimer > 0)
		{
			// unlockTimer values 1 to 11 show flash sprites 0 to 10, so the array needs 11
			// entries; later ticks hide the flash.
			if (this.unlockTimer - 1 <= 10)
			{
				this.unlockFlash.GetComponent<SpriteRenderer>().sprite = this.unlockFlashSprites[this.unlockTimer - 1];
			}
			else
			{
				this.unlockFlash.SetActive(false);
			}
			this.unlockTimer++;
			// Particles are removed at tick 100, or earlier if the close path reaches its end
			// first.
			if (this.unlockTimer == 100)
			{
				if (this.lockParticle1 != null)
				{
					Particles.getSharedInstance().removeParticle(this.lockParticle1);
				}
				if (this.lockParticle2 != null)
				{
					Particles.getSharedInstance().removeParticle(this.lockParticle2);
				}
			}
		}
		if (this.halo.activeInHierarchy)
		{
			this.haloTimer++;
			float haloAlpha;
			// Triangle wave over 30 ticks: 0 rising to 1, then falling to 0. It is then
			// remapped to alpha 0.47..1.
			if (this.haloTimer < 15)
			{
				// For example, tick 5 gives 0.333, which the remap turns into (0.333 + 0.9) ×
				// 0.5263 ≈ 0.65.
				haloAlpha = this.haloTimer / 15f;
			}
			else
			{
				haloAlpha = 2f - this.haloTimer / 15f;
			}
			if (this.haloTimer == 30)
			{
				this.haloTimer = 0;
			}
			haloAlpha += 0.9f;
			haloAlpha *= 0.5263158f;
			this.halo.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, haloAlpha);
		}
	}

	/// <summary>
	/// The sprite arrays are indexed by selectedLevel, so each needs an entry for levels 0 to 3.
	/// </summary>
	public void updateLevelSelect()
	{
		// Captured before the reset so that the sound plays only when the mark newly appears.
		bool wasExclamationMarkActive = this.exclamationMark.activeInHierarchy;
		this.exclamationMark.SetActive(false);
		int hasSeenPrice = PlayerPrefs.GetInt("has seen price " + this.selectedLevel);
		// Level 0 never shows the mark; other levels show it only while they are available and
		// locked and their price is unseen.
		bool showExclamationMark = this.selectedLevel > 0 && hasSeenPrice == 0;
		if (GlobalSettings.getSharedInstance().getLevelAvailable(this.selectedLevel))
		{
			this.levelSelectButton.spriteUp = this.availableLevelSprites[this.selectedLevel];
			this.levelSelectButton.spriteDown = this.availableLevelDownSprites[this.selectedLevel];
			this.levelSelectButton.spriteRenderer.sprite = this.availableLevelSprites[this.selectedLevel];
			if (!GlobalSettings.getSharedInstance().getLevelUnlocked(this.selectedLevel))
			{
				this.lock_go.SetActive(true);
				this.levelSelectButton.setClickable(true);
				if (showExclamationMark)
				{
					this.exclamationMark.SetActive(true);
				}
			}
			else
			{
				this.lock_go.SetActive(false);
				this.levelSelectButton.setClickable(true);
			}
		}
		else
		{
			// Unavailable levels are drawn greyed and made unclickable.
			this.levelSelectButton.spriteUp = this.greyedLevelSprites[this.selectedLevel];
			this.levelSelectButton.spriteDown = this.greyedLevelSprites[this.selectedLevel];
			this.levelSelectButton.spriteRenderer.sprite = this.greyedLevelSprites[this.selectedLevel];
			this.lock_go.SetActive(false);
			this.levelSelectButton.setClickable(false);
		}
		if (this.exclamationMark.activeInHierarchy && !wasExclamationMarkActive)
		{
			SoundManager.getInstance().playSound("new level", 1f, false);
		}
		// The halo marks the level saved in GlobalSettings and restarts its pulse from
		// transparent.
		if (this.selectedLevel == GlobalSettings.getSharedInstance().selectedLevel)
		{
			this.halo.SetActive(true);
			this.halo.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			this.haloTimer = 0;
		}
		else
		{
			this.halo.SetActive(false);
		}
	}

	private void Update()
	{
		if (this.leftButton.isPressed())
		{
			// The arrows wrap around 0 to 3: left from 0 gives 3, and right from 3 gives 0.
			this.selectedLevel--;
			if (this.selectedLevel < 0)
			{
				this.selectedLevel = 3;
			}
			this.updateLevelSelect();
		}
		if (this.rightButton.isPressed())
		{
			this.selectedLevel++;
			if (this.selectedLevel > 3)
			{
				this.selectedLevel = 0;
			}
			this.updateLevelSelect();
		}
		if (this.levelSelectButton.isPressed())
		{
			// Pressing the unlocked level that is already saved does nothing; any other unlocked
			// level is saved to PlayerPrefs and the game scene reloads.
			if (GlobalSettings.getSharedInstance().getLevelUnlocked(this.selectedLevel))
			{
				if (this.selectedLevel != GlobalSettings.getSharedInstance().selectedLevel)
				{
					GlobalSettings.getSharedInstance().selectedLevel = this.selectedLevel;
					PlayerPrefs.SetInt("selected level", this.selectedLevel);
					PlayerPrefs.Save();
					GlobalSettings.getSharedInstance().firstGameFromTitleScreen = true;
					Transition.instance.fadeIn("game", Transition.TYPE.TILES);
				}
			}
			else if (GlobalSettings.getSharedInstance().getLevelAvailable(this.selectedLevel))
			{
				// Every menu button is disabled before the unlock popup opens, so nothing reacts
				// behind it.
				this.levelSelectButton.setClickable(false);
				this.leftButton.setClickable(false);
				this.rightButton.setClickable(false);
				this.achievementButton.setClickable(false);
				this.highscoreButton.setClickable(false);
				this.removeAdsButton.setClickable(false);
				this.moreRalnozoButton.setClickable(false);
				this.unlockPopup.open(true);
			}
		}
		if (this.achievementButton.isPressed())
		{
			// Achievements and the leaderboard need a signed-in player; otherwise a sign-in is
			// started instead.
			if (GameServices.IsPlayerSignedIn())
			{
				GameServices.ShowAchievements();
			}
			else
			{
				GoogleSignoutListener.signIn();
			}
		}
		if (this.highscoreButton.isPressed())
		{
			if (GameServices.IsPlayerSignedIn())
			{
				GameServices.ShowLeaderboard("LEADERBOARD_ID");
			}
			else
			{
				GoogleSignoutListener.signIn();
			}
		}
		if (this.googleButton.isPressed())
		{
			if (GameServices.IsPlayerSignedIn())
			{
				// This button toggles: a signed-in player is signed out, and a signed-out player
				// starts a sign-in.
				GameServices.ForceSignOut();
			}
			else
			{
				GoogleSignoutListener.signIn();
			}
		}
		if (this.removeAdsButton.isPressed())
		{
			GameServices.RemoveAdsInApp();
		}
		if (this.moreRalnozoButton.isPressed())
		{
			CrossPromotion.instance.OpenMoreRalnozo();
		}
	}

	/// <summary>
	/// Saves and unlocks the shown level, starts the unlock flash and fades into the game with
	/// firstGameFromTitleScreen set.
	/// </summary>
	public void unlockLevel()
	{
		GlobalSettings.getSharedInstance().selectedLevel = this.selectedLevel;
		GlobalSettings.getSharedInstance().setLevelUnlocked(this.selectedLevel);
		PlayerPrefs.SetInt("selected level", this.selectedLevel);
		PlayerPrefs.Save();
		this.unlockTimer = 1;
		GlobalSettings.getSharedInstance().firstGameFromTitleScreen = true;
		Transition.instance.fadeIn("game", Transition.TYPE.TILES);
	}
}
