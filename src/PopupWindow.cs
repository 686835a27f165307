using UnityEngine;

/// <summary>
/// Base of the popups. Opening shows the popup and, with _overlay, the dark overlay behind it; closing hides both.
/// </summary>
public class PopupWindow : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void open(bool _overlay = true)
	{
		base.gameObject.SetActive(true);
		if (_overlay)
		{
			GameController.instance.darkOverlay.SetActive(true);
		}
	}

	public void close()
	{
		base.gameObject.SetActive(false);
		GameController.instance.darkOverlay.SetActive(false);
	}
}
