/*
 * Draws a smoothed frame rate near the top of the screen while a live character exists.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
	private float deltaTime;

	private void Update()
	{
		// Moves the average 10% toward each new frame time, so 0.020 with a 0.030 frame becomes
		// 0.021.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
	}

	private void OnGUI()
	{
		if (GameController.instance.character == null || GameController.instance.character.deadTimer > 0)
		{
			return;
		}
		int width = Screen.width;
		int height = Screen.height;
		GUIStyle style = new GUIStyle();
		Rect position = new Rect(250f, 0f, width, height * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = height * 2 / 80;
		style.normal.textColor = new Color(1f, 1f, 1f, 1f);
		float fps = 1f / this.deltaTime;
		string text = (int)fps + " fps";
		GUI.Label(position, text, style);
	}
}
