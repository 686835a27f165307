using UnityEngine;

/// <summary>
/// Offers the level selected in the menu for gems. Without enough gems it sends the player to the store.
/// </summary>
public class UnlockPopup : PopupWindow
{
	public MainMenu mainMenu;

	public SimpleButton payButton;

	public SimpleButton closeButton;

	public TextComponent price;

	/// <summary>
	/// Gem price by level. Level 0 is always unlocked.
	/// </summary>
	private int[] prices = new int[]
	{
		0,
		100,
		200,
		300
	};

	private int currentPrice;

	public override void open(bool _overlay = true)
	{
		base.open(_overlay);
		this.currentPrice = this.prices[this.mainMenu.selectedLevel];
		this.price.setStringValue(this.currentPrice.ToString());
		PlayerPrefs.SetInt("has seen price " + this.mainMenu.selectedLevel, 1);
		PlayerPrefs.Save();
	}

	public override void Update()
	{
		base.Update();
		if (this.payButton.isPressed())
		{
			this.close();
			if (GlobalSettings.getSharedInstance().totalGems >= this.currentPrice)
			{
				GlobalSettings.getSharedInstance().addOrSpendGems(-this.currentPrice);
				GameController.instance.gemText.setStringValue(GlobalSettings.instance.totalGems.ToString());
				this.mainMenu.unlockLevel();
			}
			else
			{
				GameController.instance.storePopup.open(false);
			}
		}
		if (this.closeButton.isPressed())
		{
			// Gives back the menu buttons that MainMenu made unclickable when it opened this popup.
			this.close();
			this.mainMenu.leftButton.setClickable(true);
			this.mainMenu.rightButton.setClickable(true);
			this.mainMenu.achievementButton.setClickable(true);
			this.mainMenu.highscoreButton.setClickable(true);
			this.mainMenu.removeAdsButton.setClickable(true);
			this.mainMenu.moreRalnozoButton.setClickable(true);
			this.mainMenu.updateLevelSelect();
		}
	}
}
