using UnityEngine;

/// <summary>
/// A line of text on the TextMesh of its object: score, best, gem counter and prices.
/// </summary>
public class TextComponent : MonoBehaviour
{
	public float characterWidth = 1f;

	public Color tint = new Color(1f, 0.85f, 0.3f, 1f);

	public void setStringValue(string value)
	{
		base.GetComponent<TextMesh>().text = value;
	}

	public float getTotalSize()
	{
		return base.GetComponent<TextMesh>().text.Length * this.characterWidth * base.transform.localScale.x;
	}

	public void setScale2(float scale)
	{
		base.transform.localScale = new Vector3(scale, scale, 1f);
	}

	/// <summary>
	/// 0 is white, 1 is the tint.
	/// </summary>
	public void setTintIntensity(float intensity)
	{
		base.GetComponent<TextMesh>().color = new Color(1f + (this.tint.r - 1f) * intensity, 1f + (this.tint.g - 1f) * intensity, 1f + (this.tint.b - 1f) * intensity, 1f);
	}
}
