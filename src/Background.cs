using UnityEngine;

/// <summary>
/// The backdrop behind the level, one sprite for each theme.
/// </summary>
public class Background : MonoBehaviour
{
	public Sprite[] sprites;

	public void change(int theme)
	{
		base.GetComponent<SpriteRenderer>().sprite = this.sprites[theme];
	}
}
