/*
 * Runs a block the player can hit for one gem per hit. Each hit shakes the block, pushes the
 * player off the side they struck and shows a gem rising above it; the fifth hit breaks the block
 * into two particles. OnCollisionEnter2D starts three independent timers, which FixedUpdate
 * advances once per tick: gemCollectTimer for the gem and flash animation, shakeTimer for the
 * shake, and breakTimer after breaking. startPos, taken in Start, is the rest position the shake
 * oscillates around and returns to.
 */
using UnityEngine;

public class GemDispenser : MonoBehaviour
{
    public Sprite[] flashSprites;
    public Sprite[] gemSprites;

    GameObject gemAnim;
    SpriteRenderer gemSr;

    int gemCollectTimer;

    /// <summary>
    /// Starts at 1 and grows by one per hit, so the check gemCounter &gt; 5 first passes on the
    /// fifth hit (value 6).
    /// </summary>
    int gemCounter = 1;

    Vector3 startPos;
    Vector2 shakeDirection;

    int shakeTimer;
    float shakeAmplitude;

    int breakTimer;
    
    GameObject particle1;
    GameObject particle2;
    
	// Use this for initialization
	void Start ()
	{
        startPos = transform.position;
	}

    void FixedUpdate()
    {
        if (gemCollectTimer > 0)
        {
            // The flash advances every other tick and stops after index 9 (tick 19). The gem
            // frames run to index 35, and the gem object is destroyed at tick 40, so flashSprites
            // needs 10 entries and gemSprites 36.
            if (gemCollectTimer / 2 <= 9)
            {
                GetComponent<SpriteRenderer>().sprite = flashSprites[gemCollectTimer / 2];
            }
            if (gemCollectTimer <= 35)
            {
                gemSr.sprite = gemSprites[gemCollectTimer];
            }
            gemCollectTimer++;
            if (gemCollectTimer == 40)
            {
                GameObject.Destroy(gemAnim);
                gemCollectTimer = 0;
            }
        }

        if (shakeTimer > 0)
        {
            // The offset follows a cosine along the push direction with a shrinking amplitude. At
            // the 1.8 cap and a decay of 0.12 per tick, the shake lasts 15 ticks.
            transform.position = startPos + new Vector3(shakeDirection.x * Mathf.Cos(shakeTimer / 0.9f) * shakeAmplitude, shakeDirection.y * Mathf.Cos(shakeTimer / 0.9f) * shakeAmplitude, 0);
            shakeAmplitude -= 0.12f;
            shakeTimer ++;

            if (shakeAmplitude <= 0)
            {
                shakeTimer = 0;
                // Snaps the block back to exactly where it started.
                transform.position = startPos;
                
                SoundManager.instance.playSound("gem", 0.8f, false);
            }
        }

        if (breakTimer > 0)
        {
            breakTimer ++;
            if (breakTimer == 20)
            {
                SoundManager.instance.playSound("gem", 0.8f, false);
            }
            // Break particles are removed 99 ticks after the break.
            if (breakTimer == 100)
            {
                if (particle1 != null)
                    Particles.instance.removeParticle(particle1);
                if (particle2 != null)
                    Particles.instance.removeParticle(particle2);
            }
        }
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            // Contacts during the first 14 ticks of the gem animation give no gem and no push.
            if (gemCollectTimer > 0 && gemCollectTimer < 15) return;

            // Points from player to block, so the block shakes away from the hit.
            shakeDirection = transform.position - GameController.instance.character.transform.position;
            shakeDirection.Normalize();
            shakeTimer = 1;
            // Shake strength scales with the player's speed: 16 units per second gives amplitude
            // 1, and 28.8 or more reaches the 1.8 cap.
            shakeAmplitude = GameController.instance.character.GetComponent<Rigidbody2D>().velocity.magnitude/16;
            if (shakeAmplitude > 1.8f) shakeAmplitude = 1.8f;

            float pushLength = 3;
            Vector2 v1 = new Vector2(-pushLength, pushLength);
            Vector2 v2 = new Vector2(pushLength, pushLength);
            Vector2 v3 = new Vector2(pushLength, pushLength);
            Vector2 v4 = new Vector2(pushLength, -pushLength);
            Vector2 v5 = new Vector2(pushLength, -pushLength);
            Vector2 v6 = new Vector2(-pushLength, -pushLength);
            Vector2 v7 = new Vector2(-pushLength, -pushLength);
            Vector2 v8 = new Vector2(-pushLength, pushLength);


            // Each distance runs from the player's position to one side of a square at ±3 units
            // around the block's center: dist1 top, dist2 bottom, dist3 right, dist4 left.
            float dist1 = Shape.distPointToLine(new Vector2(GameController.instance.character.transform.position.x, GameController.instance.character.transform.position.y), new Vector2(transform.position.x, transform.position.y) + v1, new Vector2(transform.position.x, transform.position.y) + v2, false);
            float dist2 = Shape.distPointToLine(new Vector2(GameController.instance.character.transform.position.x, GameController.instance.character.transform.position.y), new Vector2(transform.position.x, transform.position.y) + v5, new Vector2(transform.position.x, transform.position.y) + v6, false);
            float dist3 = Shape.distPointToLine(new Vector2(GameController.instance.character.transform.position.x, GameController.instance.character.transform.position.y), new Vector2(transform.position.x, transform.position.y) + v3, new Vector2(transform.position.x, transform.position.y) + v4, false);
            float dist4 = Shape.distPointToLine(new Vector2(GameController.instance.character.transform.position.x, GameController.instance.character.transform.position.y), new Vector2(transform.position.x, transform.position.y) + v7, new Vector2(transform.position.x, transform.position.y) + v8, false);

            float forceLength = 35;
            // The nearest side sets the player's velocity to 35 away from the block on that axis
            // and keeps the other axis. On ties, top wins, then right, bottom, left. A player
            // nearest the right side, for example, leaves with x velocity 35.
            if (dist1 <= dist3 && dist1 <= dist2 && dist1 <= dist4)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x, forceLength);
            }
            else if (dist3 <= dist2 && dist3 <= dist4 && dist3 <= dist1)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(forceLength, GameController.instance.character.GetComponent<Rigidbody2D>().velocity.y);
            }
            else if (dist2 <= dist4 && dist2 <= dist1 && dist2 <= dist3)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(GameController.instance.character.GetComponent<Rigidbody2D>().velocity.x, -forceLength);
            }
            else if (dist4 <= dist1 && dist4 <= dist3 && dist4 <= dist2)
            {
                GameController.instance.character.GetComponent<Rigidbody2D>().velocity = new Vector2(-forceLength, GameController.instance.character.GetComponent<Rigidbody2D>().velocity.y);
            }

            if (gemAnim != null)
            {
                GameObject.Destroy(gemAnim);
            }
            // A fresh gem object, 4.2 units above and in front of the block, replaces any previous
            // one and restarts the animation.
            gemAnim = new GameObject();
            gemAnim.transform.position = transform.position + new Vector3(0, 4.2f, -1);
            gemSr = gemAnim.AddComponent<SpriteRenderer>();
            gemCollectTimer = 1;
            gemCounter ++;
            GlobalSettings.getSharedInstance().addOrSpendGems(1);
            GameController.instance.gemText.setStringValue(GlobalSettings.instance.totalGems.ToString());
            GameController.instance.gemCounterFlashTimer = 1;
            GameController.instance.totalGemCollectedInRun ++;
            if (GameController.instance.totalGemCollectedInRun == 40)
            {
                Achievements.report(Achievements.ACHIEVEMENTS.GEM_HAPPY);
            }
            if (GameController.instance.totalGemCollectedInRun == 80)
            {
                Achievements.report(Achievements.ACHIEVEMENTS.GEM_MAD);
            }

            if (gemCounter > 5)
            {
                // Two pieces are thrown outward to each side at x speed 10 and a random upward
                // speed between 15 and 26.
                particle1 = Particles.instance.addParticle(Particles.instance.gemDispenserParticles, 0, transform.position + new Vector3(-2, 0, -6), null);
                particle1.GetComponent<Rigidbody2D>().velocity = new Vector2(-10, Random.Range(15f, 26f));
                particle2 = Particles.instance.addParticle(Particles.instance.gemDispenserParticles, 1, transform.position + new Vector3(2, 0, -6), null);
                particle2.GetComponent<Rigidbody2D>().velocity = new Vector2(10, Random.Range(15f, 26f));
                GameController.instance.screenShake(0.7f, 0.7f);
				// Hiding the sprite and disabling the collider ends all further hits, while the
				// object stays so breakTimer can finish.
				GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<BoxCollider2D>().enabled = false;
                breakTimer = 1;
                
                SoundManager.instance.playSound("break1", 0.8f, false);
                GameController.instance.totalBrokenGemDispensers ++;
                if (GameController.instance.totalBrokenGemDispensers == 5)
                {
                    Achievements.report(Achievements.ACHIEVEMENTS.CASINO_NIGHT);
                }
            }
            else
            {
                SoundManager.instance.playSound("gem dispenser", 0.9f, false);
            }
        }
    }
}
