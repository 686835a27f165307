/*
 * Animates a collectible gem in step with the game's global timer. On player contact it adds one
 * gem to the saved total, updates and flashes the HUD counter, and plays a sound. It then plays a
 * one-shot collect animation before deactivating itself.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{
    public Sprite[] sprites;
    public Sprite[] collectSprites;

    SpriteRenderer sr;

    int collectTimer;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        if (collectTimer > 0)
        {
            // Frames run from index 1, and the object is deactivated once the counter reaches
            // collectSprites.Length.
            sr.sprite = collectSprites[collectTimer];
            collectTimer++;
            if (collectTimer == collectSprites.Length)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            // Indexing by the shared timer keeps every idle gem on the same frame, so sprites
            // needs at least 63 entries.
            sr.sprite = sprites[GameController.instance.timer % 63];
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            collect();
        }
    }

    void collect()
    {
        // This guard makes each gem count once, even if the trigger fires again during the collect
        // animation.
        if (collectTimer == 0)
        {
            collectTimer = 1;
            GlobalSettings.getSharedInstance().addOrSpendGems(1);
            GameController.instance.gemText.setStringValue(GlobalSettings.instance.totalGems.ToString());
            GameController.instance.gemCounterFlashTimer = 1;
            SoundManager.instance.playSound("gem", 0.8f, false);
            GameController.instance.totalGemCollectedInRun ++;
            if (GameController.instance.totalGemCollectedInRun == 40)
            {
                Achievements.report(Achievements.ACHIEVEMENTS.GEM_HAPPY);
            }
            if (GameController.instance.totalGemCollectedInRun == 80)
            {
                Achievements.report(Achievements.ACHIEVEMENTS.GEM_MAD);
            }
        }
    }
}
