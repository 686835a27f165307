using UnityEngine;

/// <summary>
/// The gem store. Nothing can be bought here without the store; closing it goes back to where it was opened from.
/// </summary>
public class StorePopup : PopupWindow
{
	public enum PROVENANCE
	{
		MENU,
		CONTINUE
	}

	public PROVENANCE provenance;

	public SimpleButton buyButton;

	public SimpleButton closeButton;

	public override void Update()
	{
		base.Update();
		if (this.buyButton.isPressed())
		{
			GameServices.Purchase("gems");
		}
		if (this.closeButton.isPressed())
		{
			this.close();
			if (this.provenance == PROVENANCE.CONTINUE)
			{
				GameController.instance.continuePopup.open(true);
			}
			this.provenance = PROVENANCE.MENU;
		}
	}
}
