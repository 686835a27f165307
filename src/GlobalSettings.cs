/*
 * Holds persistent player data in a lazily created singleton that survives scene loads and writes
 * each change to PlayerPrefs. The data covers the gem total, best score, selected level and
 * per-level lock states. getSharedInstance creates and initialises the object on first use, after
 * which instance can be read directly. The two static helpers map the mouse position to HUD
 * coordinates.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour
{
    public static bool AMAZON;
    bool EDITOR_BUILD;

    public bool firstGameFromTitleScreen;
    public bool firstGameFromEnding;
    public bool firstTitleScreenFromIntro = true;
    public int scoreAtEnding;

    public int totalGems;
    public int bestScore;

    public int selectedLevel;

    public bool hasWatchedAdBeforeEnding;
    public int usedContinuesBeforeEnding;

    /// <summary>
    /// Stays null until getSharedInstance runs, so code reading instance directly depends on an
    /// earlier call.
    /// </summary>
    public static GlobalSettings instance = null;
    public static GlobalSettings getSharedInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("global settings");
            instance = go.AddComponent<GlobalSettings>();
            instance.init();
        }
        return instance;
    }
   
    public bool isEditorBuild()
    {
        return EDITOR_BUILD;
    }

    private void init()
    {
        Debug.Log("init");
        DontDestroyOnLoad(this.gameObject);

		// PlayerPrefs returns 0 for a missing key, so a fresh install starts with no gems, no best
		// score and level 0 selected.
		totalGems = PlayerPrefs.GetInt("total gems");
        bestScore = PlayerPrefs.GetInt("best score");
        selectedLevel = PlayerPrefs.GetInt("selected level");
        // Level 0 is unlocked on every initialisation.
        setLevelUnlocked(0);
    }

    public void addOrSpendGems(int value)
    {
        totalGems += value;
        PlayerPrefs.SetInt("total gems", totalGems);
    }

    public void setBestScore(int value)
    {
        bestScore = value;
        PlayerPrefs.SetInt("best score", bestScore);
    }

    /// <summary>
    /// Each level key holds 0 for locked, 1 for available and 2 for unlocked, so this returns true
    /// for 1 or 2.
    /// </summary>
    public bool getLevelAvailable(int level)
    {
        int value = PlayerPrefs.GetInt("level" + level);
        if (value >= 1)
            return true;
        else
            return false;
    }

    public bool getLevelUnlocked(int level)
    {
        int value = PlayerPrefs.GetInt("level" + level);
        if (value == 2)
            return true;
        else
            return false;
    }

    public void setLevelAvailable(int level)
    {
        int current = PlayerPrefs.GetInt("level" + level);
        // Only a level with no stored state is raised to 1, so an unlocked level is never
        // downgraded.
        if (current == 0)
        {
            PlayerPrefs.SetInt("level" + level, 1);
        }
        PlayerPrefs.Save();
    }

    public void setLevelUnlocked(int level)
    {
        PlayerPrefs.SetInt("level" + level, 2);
        PlayerPrefs.Save();
    }

    public void unlockAll()
    {
        for (int i = 0; i < 4; i++)
        {
            setLevelUnlocked(i);
        }
    }

    public static float getScreenX()    // function for HUD buttons
    {
        float d = Input.mousePosition.x / Screen.width;

        // The mouse fraction is mapped onto a span centered on 0. With size 20, a click at three
        // quarters of the width gives 0.75 * 20 - 10 = 5.
        float size = CameraScaleController.instance.cameraZoomNormalSize / CameraScaleController.instance.screenRatio * 2;
        return d * size - size / 2;
    }

    public static float getScreenY()    // function for HUD buttons
    {
        float d = Input.mousePosition.y / Screen.height;

        float size = CameraScaleController.instance.cameraZoomNormalSize * 2;
        return d * size - size / 2;
    }
}
