/*
 * Launches the player at speed 45 along the pad's facing when they touch it from the front. It
 * then plays a spring animation, during which it cannot fire again. A trigger collider sets
 * characterIsInFront. Collision enter and stay both call testJump, so a player still resting on
 * the pad is launched again once the animation ends.
 */
using UnityEngine;

public class Jumppad : MonoBehaviour
{
    public Sprite[] sprites;

    float angle;
    int triggerTimer;

    bool characterIsInFront;

    bool leftXVelocity;

    // Use this for initialization
    void Start ()
    {
        // Rounding lets a slightly drifted rotation still match the exact angles 0, 90, 180 and
        // 270 tested in testJump.
        angle = Mathf.Round(transform.localRotation.eulerAngles.z);
    }

    void FixedUpdate ()
    {
		if (triggerTimer > 0)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[triggerTimer/1];
            triggerTimer ++;
            // Returns to frame 0 after the last sprite has shown, which also re-arms the pad.
            if (triggerTimer/1 == sprites.Length)
            {
                triggerTimer = 0;
                GetComponent<SpriteRenderer>().sprite = sprites[0];
            }
        }
	}

    void OnCollisionStay2D(Collision2D coll)
    {
        testJump(coll);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        testJump(coll);
    }

    void testJump(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player" && triggerTimer == 0 && characterIsInFront)
        {
            triggerTimer = 1;
            SoundManager.getInstance().playSound("spring", 0.9f, false);
            float velocity = 45;

            if (angle == 0)
            {
                // An upward launch keeps 80 percent of the horizontal speed.
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x*0.8f, velocity);
                // A near-vertical launch gets a 2-unit sideways nudge in the previous launch's
                // direction. For example, vx 2 becomes 1.6, which is below 2.5, so it ends as 3.6
                // or -0.4.
                if (Mathf.Abs(GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x) < 2.5f)
                {
                    if (leftXVelocity)
                    {
                        GameController.instance.character.GetComponent<Rigidbody2D>().velocity += new Vector2(-2, 0);
                    }
                    else
                    {
                        GameController.instance.character.GetComponent<Rigidbody2D>().velocity += new Vector2(2, 0);
                    }
                }
            }
            else if (angle == 270)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(velocity, GameController.instance.character.GetComponent<Rigidbody2D>().velocity.y*0.8f);
            }
            else if (angle == 180)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x*0.8f, -velocity);
            }
            else if (angle == 90)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(-velocity, GameController.instance.character.GetComponent<Rigidbody2D>().velocity.y*0.8f);
            }

            // Pads at any other angle leave velocity unchanged but still animate and set this.
            GameController.instance.character.noSpeedCapTimer = 50;
            // Records this launch's horizontal direction for the next nudge.
            if (GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x >= 0)
            {
                leftXVelocity = false;
            }
            else
            {
                leftXVelocity = true;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            characterIsInFront = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            characterIsInFront = false;
        }
    }
}
