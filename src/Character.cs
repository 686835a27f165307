using UnityEngine;

/// <summary>
/// The player: falls with its body, dies on hazards, and revives from the continue popup.
/// </summary>
public class Character : MonoBehaviour
{
	public GameObject sprite_go;

	public int deadTimer;

	/// <summary>
	/// Fixed steps left without the speed cap.
	/// </summary>
	public int noSpeedCapTimer;

	private const float SPEED_CAP = 30f;

	public void die()
	{
		if (this.deadTimer > 0)
		{
			return;
		}
		Rigidbody2D body = base.GetComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.velocity = new Vector2(0f, 0f);
		SoundManager.getInstance().playSound("death", 0.8f, false);
		this.deadTimer = 1;
	}

	public void revive(bool paid)
	{
		this.deadTimer = 0;
		base.GetComponent<Rigidbody2D>().isKinematic = false;
		GameController.instance.moveScoreOutTimer = 1;
		// Paid continues raise the next price.
		if (paid)
		{
			GameController.instance.usedContinues++;
		}
	}

	private void FixedUpdate()
	{
		Rigidbody2D body = base.GetComponent<Rigidbody2D>();
		if (this.noSpeedCapTimer > 0)
		{
			this.noSpeedCapTimer--;
		}
		else if (body.velocity.magnitude > SPEED_CAP)
		{
			body.velocity = body.velocity * (SPEED_CAP / body.velocity.magnitude);
		}
	}

	private void Update()
	{
		// Update runs while time is stopped, so a dead character still counts up to the popup.
		if (this.deadTimer > 0)
		{
			this.deadTimer++;
			if (this.deadTimer == 40)
			{
				GameController.instance.continuePopup.open(true);
				GameController.instance.moveScoreInTimer = 1;
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		GameController.instance.generateDustParticle(base.transform.position, new Vector3(Random.Range(-0.05f, 0.05f), 0.05f, 0f));
	}
}
