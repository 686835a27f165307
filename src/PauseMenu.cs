/*
 * Pause overlay whose open state is simply its GameObject being active. Exit fades to the title
 * scene, restart reloads the game scene, and continue hides the overlay.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public SimpleButton exitButton;

	public SimpleButton restartButton;

	public SimpleButton continueButton;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.exitButton.isPressed())
		{
			Transition.instance.fadeIn("TitleScreen", Transition.TYPE.TILES);
		}
		if (this.restartButton.isPressed())
		{
			Transition.instance.fadeIn("game", Transition.TYPE.TILES);
		}
		if (this.continueButton.isPressed())
		{
			this.close();
		}
	}

	public void close()
	{
		base.gameObject.SetActive(false);
	}

	public void open()
	{
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Also returns false while any parent object is inactive.
	/// </summary>
	public bool isOpen()
	{
		return base.gameObject.activeInHierarchy;
	}
}
