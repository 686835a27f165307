/*
 * Animates a multi-part gate that, once opened, flips its parts one after another, pauses, then
 * spins and slides away from x = 0 before stopping. open() starts the sequence by setting
 * deactivateTimer. FixedUpdate then hands control from deactivateTimer to pauseTimer to
 * rotateTimer, so only one counter runs at a time. The same counters decide in OnCollisionEnter2D
 * whether touching the gate kills the player.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
	public GameObject[] parts;
	public Sprite[] bodyDeactivateSprites;
	public Sprite[] bodyRotateSprites;
	public Sprite[] tipDeactivateSprites;
	public Sprite[] tipRotateSprites;

    public Transform wallDetect;

    int pauseTimer;

	int deactivateTimer;
	int rotateTimer;
	
	bool hasReachedEnd;

	// Use this for initialization
	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		if (deactivateTimer > 0)
		{
			if (deactivateTimer == 1)
			{
				SoundManager.instance.playSound("gate switch", 0.9f, false);
			}
			for (int i = 0; i < parts.Length; i++)
			{
				// Each part starts two ticks after the previous one. With three parts, part 2
				// shows frame 0 at deactivateTimer 4, and the sequence ends when its frame would
				// reach 8, at deactivateTimer 12.
				int timer = deactivateTimer - i * 2;
				if (timer < 0)
					continue;

				timer = timer/1;
				if (timer >= 8)
				{
					timer = 7;
					if (i == parts.Length - 1)
					{
						pauseTimer = 1;
						deactivateTimer = 0;
					}
				}

				if (i == 0)
				{
					parts[i].GetComponent<SpriteRenderer>().sprite = tipDeactivateSprites[timer];
				}
				else
				{
					parts[i].GetComponent<SpriteRenderer>().sprite = bodyDeactivateSprites[timer];
				}
			}

			// This guard keeps the counter at zero once the last part has finished in the loop
			// above.
			if (deactivateTimer > 0)
				deactivateTimer++;
		}

		if (pauseTimer > 0)
		{
			pauseTimer++;
			if (pauseTimer == 6)
			{
				rotateTimer = 1; // deactivates fully
				pauseTimer = 0;
			}
		}

		if (rotateTimer > 0)
		{
			for (int i = 0; i < parts.Length; i++)
			{
				int timer = rotateTimer;
				if (i == 0)
				{
					parts[i].GetComponent<SpriteRenderer>().sprite = tipRotateSprites[timer%24];
				}
				else
				{
					parts[i].GetComponent<SpriteRenderer>().sprite = bodyRotateSprites[timer%24];
				}
			}

			// Speed grows with the counter and caps at 1.2 from tick 15 (15/12 = 1.25). The gate
			// moves away from x = 0 on whichever side it sits.
			float speed = rotateTimer / 12f;
			if (speed > 1.2f) speed = 1.2f;
			if (transform.position.x < 0)
				transform.position += new Vector3(-speed, 0, 0);
			else
				transform.position += new Vector3(speed, 0, 0);

			if (rotateTimer > 0)
			{
				rotateTimer++;
				if (rotateTimer == 5)
				{
					SoundManager.instance.playSound("gate hit", 0.7f, false);
				}
				if (rotateTimer == 40)
				{
					rotateTimer = 0;
				}
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		// The gate kills only while closed or in the first two ticks of opening.
		if (coll.gameObject.tag == "Player" && deactivateTimer < 3 && pauseTimer == 0 && rotateTimer == 0)
		{
			GameController.instance.character.die();
		}
	}

	public void open()
	{
		if (deactivateTimer == 0 && pauseTimer == 0 && rotateTimer == 0)
		{
			deactivateTimer = 1;
		}
	}
}
