using UnityEngine;

/// <summary>
/// On the main camera: sets its normal zoom and keeps the screen's height to width ratio for placing the HUD.
/// </summary>
public class CameraScaleController : MonoBehaviour
{
	public static CameraScaleController instance;

	public float screenRatio;

	public float cameraZoomNormalSize = 20f;

	private void Awake()
	{
		instance = this;
		this.screenRatio = Screen.height / (float)Screen.width;
		base.GetComponent<Camera>().orthographicSize = this.cameraZoomNormalSize;
	}
}
