using UnityEngine;

/// <summary>
/// Holds the character at the start of a run, swinging on from where the cut scene left it, until the first hold
/// releases the character.
/// </summary>
public class Cage : MonoBehaviour
{
	private float swingPos;

	private float swingVel;

	public void positionCage(float pos, float vel)
	{
		this.swingPos = pos;
		this.swingVel = vel;
	}

	private void FixedUpdate()
	{
		// The swing keeps the cut scene's 140-tick period.
		this.swingVel -= this.swingPos * (Mathf.PI / 70f);
		this.swingPos += this.swingVel * (Mathf.PI / 70f);
		base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, this.swingPos * 10f));
		if (GameController.instance.holding)
		{
			Character character = GameController.instance.character;
			character.GetComponent<Rigidbody2D>().isKinematic = false;
			character.sprite_go.GetComponent<SpriteRenderer>().enabled = true;
			base.gameObject.SetActive(false);
		}
	}
}
