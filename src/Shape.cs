using UnityEngine;

/// <summary>
/// A wall of a chunk. While the player holds, every wall inflates across, up to one and a half times its width.
/// </summary>
public class Shape : MonoBehaviour
{
	/// <summary>
	/// Fixed steps since the current hold began; 0 when not holding.
	/// </summary>
	public int inflateTimer;

	/// <summary>
	/// 0 (flat) to 1 (fully inflated).
	/// </summary>
	public float inflateValue;

	/// <summary>
	/// Distance from point to the segment ab, or to the whole line through a and b when infinite.
	/// </summary>
	public static float distPointToLine(Vector2 point, Vector2 a, Vector2 b, bool infinite)
	{
		Vector2 ab = b - a;
		float lengthSquared = ab.x * ab.x + ab.y * ab.y;
		float t = (lengthSquared == 0f) ? 0f : ((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / lengthSquared;
		if (!infinite)
		{
			t = Mathf.Max(0f, Mathf.Min(1f, t));
		}
		return (point - (a + ab * t)).magnitude;
	}

	private void FixedUpdate()
	{
		if (GameController.instance.holding)
		{
			this.inflateTimer++;
			this.inflateValue = Mathf.Min(this.inflateValue + 0.1f, 1f);
		}
		else
		{
			this.inflateTimer = 0;
			this.inflateValue = Mathf.Max(this.inflateValue - 0.1f, 0f);
		}
		base.transform.localScale = new Vector3(1f + 0.5f * this.inflateValue, 1f, 1f);
	}

	/// <summary>
	/// Back on the shared wall material, with the texture repeated every 8 units.
	/// </summary>
	public void setMainTextureScale()
	{
		MeshRenderer meshRenderer = base.GetComponent<MeshRenderer>();
		meshRenderer.sharedMaterial = GameController.instance.shapeMaterial;
		Vector2 size = base.GetComponent<BoxCollider2D>().size;
		meshRenderer.material.mainTextureScale = new Vector2(size.x / 8f, size.y / 8f);
	}
}
