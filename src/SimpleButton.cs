using UnityEngine;

/// <summary>
/// A sprite with a Collider2D. It is pressed in the frame the mouse is let go over it after going down on it.
/// </summary>
public class SimpleButton : MonoBehaviour
{
	public Sprite spriteUp;

	public Sprite spriteDown;

	public SpriteRenderer spriteRenderer;

	private bool clickable = true;

	private bool down;

	private bool pressed;

	private int checkedFrame = -1;

	private void Awake()
	{
		if (this.spriteRenderer == null)
		{
			this.spriteRenderer = base.GetComponent<SpriteRenderer>();
		}
	}

	private void Update()
	{
		this.check();
	}

	/// <summary>
	/// Reads the mouse once a frame, whichever script asks first, so every script sees the same press.
	/// </summary>
	private void check()
	{
		if (this.checkedFrame == Time.frameCount)
		{
			return;
		}
		this.checkedFrame = Time.frameCount;
		this.pressed = false;
		Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		bool over = base.GetComponent<Collider2D>().OverlapPoint(point);
		if (Input.GetMouseButtonDown(0) && over && this.clickable)
		{
			this.down = true;
			this.spriteRenderer.sprite = this.spriteDown;
		}
		if (Input.GetMouseButtonUp(0) && this.down)
		{
			this.pressed = over && this.clickable;
			this.down = false;
			this.spriteRenderer.sprite = this.spriteUp;
		}
	}

	public bool isPressed()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return false;
		}
		this.check();
		return this.pressed;
	}

	public bool isDown()
	{
		return base.gameObject.activeInHierarchy && this.down;
	}

	public void setClickable(bool value)
	{
		this.clickable = value;
	}

	public void setActive(bool value)
	{
		base.gameObject.SetActive(value);
	}
}
