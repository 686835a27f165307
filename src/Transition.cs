using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Covers the screen, loads a scene under it, and uncovers the new one. A single object kept across scenes. It counts
/// frames in Update, so it goes on while the game is paused.
/// </summary>
public class Transition : MonoBehaviour
{
	public enum TYPE
	{
		NONE,
		TILES,
		FADING
	}

	public static Transition instance = null;

	private string scene;

	private int coverFrames;

	private int coverTimer;

	private int uncoverTimer;

	public static Transition getSharedInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("transition");
			instance = go.AddComponent<Transition>();
		}
		return instance;
	}

	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(base.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(base.gameObject);
	}

	public void fadeIn(string _scene, TYPE type)
	{
		this.scene = _scene;
		// Frames taken to cover the screen: none, 30 for the tiles, 90 for the fade.
		this.coverFrames = (type == TYPE.NONE) ? 0 : ((type == TYPE.TILES) ? 30 : 90);
		this.coverTimer = 1;
		this.uncoverTimer = 0;
	}

	public void playOut()
	{
		this.coverTimer = 0;
		this.uncoverTimer = 1;
	}

	public void skipOut()
	{
		this.coverTimer = 0;
		this.uncoverTimer = 0;
	}

	public bool isPlaying()
	{
		return this.coverTimer > 0 || this.uncoverTimer > 0;
	}

	private void Update()
	{
		if (this.coverTimer > 0)
		{
			if (this.coverTimer > this.coverFrames)
			{
				this.coverTimer = 0;
				SceneManager.LoadScene(this.scene);
			}
			else
			{
				this.coverTimer++;
			}
		}
		if (this.uncoverTimer > 0)
		{
			this.uncoverTimer++;
			if (this.uncoverTimer > 30)
			{
				this.uncoverTimer = 0;
			}
		}
	}
}
