/*
 * Offers a revive after death, paid with gems, with a rewarded video, or free when ads are
 * removed. open() prices the continue from usedContinues, saves a new best score and chooses which
 * buttons work, and Update() then polls the buttons each frame. Closing ends the run and reloads
 * the game scene, while paying or taking the free continue closes the popup and revives the
 * character. Once hasWatchedAd is true, neither the video nor the free continue is offered again.
 */
using UnityEngine;

public class ContinuePopup : PopupWindow
{
	public SimpleButton closeButton;

	public SimpleButton payButton;

	public SimpleButton watchButton;

	public SimpleButton freeContinueButton;

	public TextComponent cost;

	public GameObject adUnavailable;

	public GameObject freeContinueUnavailable;

	public Sprite[] freeContinueSprites;

	public TextMesh debug_previous2;

	public TextMesh debug_previous1;

	public TextMesh debug_current;

	private int currentCost;

	public bool hasWatchedAd;

	/// <summary>
	/// Price ladder indexed by continues already used; counts past the end keep the last price.
	/// </summary>
	private int[] costs = new int[]
	{
		15,
		30,
		60,
		120,
		240
	};

	/// <summary>
	/// At zero the free-continue animation stops; open() sets it to 1 only when ads are removed.
	/// </summary>
	private int freeContinueTimer;

	public override void Start()
	{
		base.Start();
	}

	public override void open(bool _overlay = true)
	{
		base.open(_overlay);
		// Clamps the index, so usedContinues 2 costs 60 and usedContinues 7 costs the last entry,
		// 240.
		int costIndex = (GameController.instance.usedContinues <= this.costs.Length - 1) ? GameController.instance.usedContinues : (this.costs.Length - 1);
		this.currentCost = this.costs[costIndex];
		this.cost.setStringValue(this.currentCost.ToString());
		// The best score is saved before the player chooses, so it is kept even if they quit from
		// this popup.
		if (GameController.instance.score > GlobalSettings.getSharedInstance().bestScore)
		{
			GlobalSettings.getSharedInstance().setBestScore(GameController.instance.score);
			GameController.instance.bestText.setStringValue(GlobalSettings.getSharedInstance().bestScore.ToString());
		}
		if (AdsManager.instance.AreAdsRemoved())
		{
			this.freeContinueButton.setClickable(!this.hasWatchedAd);
			this.freeContinueUnavailable.SetActive(this.hasWatchedAd);
			this.watchButton.setActive(false);
			this.adUnavailable.SetActive(false);
			this.freeContinueTimer = 1;
		}
		else
		{
			// The video is offered only while an ad is ready and none has been used; otherwise the
			// unavailable marker covers it.
			bool canWatchAd = GameServices.IsVideoAdAvailable() && !this.hasWatchedAd;
			this.adUnavailable.SetActive(!canWatchAd);
			this.watchButton.setClickable(canWatchAd);
			this.freeContinueButton.setActive(false);
			this.freeContinueUnavailable.SetActive(false);
		}
		GameServices.TrackScreenView("continue popup");
		GameServices.TrackEvent("continue popup", "show popup", string.Empty);
		GameServices.TrackEventWithValue("continue popup", "show popup", "gems", GlobalSettings.getSharedInstance().totalGems);
	}

	public override void Update()
	{
		base.Update();
		if (this.freeContinueTimer > 0)
		{
			// Each of 20 frames is held for two updates, so the loop repeats every 40 updates and
			// the array needs at least 20 sprites.
			this.freeContinueButton.spriteUp = this.freeContinueSprites[this.freeContinueTimer / 2 % 20];
			this.freeContinueTimer++;
			// While the button is held it keeps its pressed sprite; only the up sprite is
			// refreshed.
			if (!this.freeContinueButton.isDown())
			{
				this.freeContinueButton.spriteRenderer.sprite = this.freeContinueButton.spriteUp;
			}
		}
		if (this.closeButton.isPressed() || Input.GetKeyDown(KeyCode.Escape))
		{
			AdsManager.instance.EndOfGame();
			Transition.instance.fadeIn("game", Transition.TYPE.TILES);
			GameServices.SubmitScore("LEADERBOARD_ID", GlobalSettings.getSharedInstance().bestScore);
			// Buckets the final score for analytics. For example, 12 goes to "score 10-14", and
			// anything below 5, including 0, goes to the last bucket.
			if (GameController.instance.score >= 30)
			{
				GameServices.TrackScreenView("score 30+");
			}
			else if (GameController.instance.score >= 20)
			{
				GameServices.TrackScreenView("score 20-29");
			}
			else if (GameController.instance.score >= 15)
			{
				GameServices.TrackScreenView("score 15-19");
			}
			else if (GameController.instance.score >= 10)
			{
				GameServices.TrackScreenView("score 10-14");
			}
			else if (GameController.instance.score >= 5)
			{
				GameServices.TrackScreenView("score 5-9");
			}
			else
			{
				GameServices.TrackScreenView("score 1-4");
			}
			GameServices.TrackEvent("continue popup", "closed popup", string.Empty);
		}
		if (this.payButton.isPressed())
		{
			if (GlobalSettings.getSharedInstance().totalGems >= this.currentCost)
			{
				// Gems are spent by passing the negated cost, and the counter is redrawn and
				// flashed before the revive.
				GlobalSettings.getSharedInstance().addOrSpendGems(-this.currentCost);
				GameController.instance.gemText.setStringValue(GlobalSettings.instance.totalGems.ToString());
				GameController.instance.gemCounterFlashTimer = 1;
				this.close();
				GameController.instance.character.revive(true);
				SoundManager.getInstance().playSound("gem spend", 0.8f, false);
				GameServices.TrackEvent("continue popup", "spend gems", string.Empty);
			}
			else
			{
				// With too few gems the store opens instead, tagged so it knows it came from this
				// popup.
				GameController.instance.storePopup.open(false);
				GameController.instance.storePopup.provenance = StorePopup.PROVENANCE.CONTINUE;
				this.close();
				GameServices.TrackEvent("continue popup", "not enough gems: goes to store", string.Empty);
			}
		}
		if (this.watchButton.isPressed())
		{
			// The button is made unclickable at once so that repeated presses cannot request more
			// videos.
			this.watchButton.setClickable(false);
			SoundManager.getInstance().stopMusic();
			GameServices.ShowVideoAd();
			GameServices.TrackEvent("continue popup", "watch ad", string.Empty);
		}
		if (this.freeContinueButton.isPressed())
		{
			this.freeContinueButton.setClickable(false);
			// Marking the ad as used blocks both the free continue and the video on later opens.
			GameController.instance.continuePopup.hasWatchedAd = true;
			GameController.instance.continuePopup.close();
			GameController.instance.character.revive(false);
			SoundManager.getInstance().playSound("gem spend", 0.8f, false);
		}
	}
}
