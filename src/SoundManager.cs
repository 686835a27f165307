using UnityEngine;

/// <summary>
/// One object kept across scenes, with a source for effects, one for music and one for voices. Clips are loaded by
/// name from Resources/sounds/.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance = null;

	private AudioSource effects;

	private AudioSource music;

	private AudioSource voices;

	private int voiceTimer;

	private float musicTarget;

	private float musicStep;

	public static SoundManager getInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("sound manager");
			instance = go.AddComponent<SoundManager>();
			instance.init();
		}
		return instance;
	}

	private void init()
	{
		DontDestroyOnLoad(base.gameObject);
		this.effects = base.gameObject.AddComponent<AudioSource>();
		this.music = base.gameObject.AddComponent<AudioSource>();
		this.voices = base.gameObject.AddComponent<AudioSource>();
	}

	private AudioClip clip(string name)
	{
		return Resources.Load<AudioClip>("sounds/" + name);
	}

	public void playSound(string name, float volume, bool loop = false)
	{
		if (loop)
		{
			this.effects.clip = this.clip(name);
			this.effects.volume = volume;
			this.effects.loop = true;
			this.effects.Play();
		}
		else
		{
			this.effects.PlayOneShot(this.clip(name), volume);
		}
	}

	/// <summary>
	/// A voice asked for while the last one's frames have not run out is dropped.
	/// </summary>
	public void playVoice(string name, float volume, int frames)
	{
		if (this.voiceTimer > 0)
		{
			return;
		}
		this.voiceTimer = frames;
		this.voices.PlayOneShot(this.clip(name), volume);
	}

	/// <summary>
	/// With fadeIn above 0 the music starts silent and rises by fadeIn a frame.
	/// </summary>
	public void playMusic(string name, float volume, float fadeIn)
	{
		this.music.clip = this.clip(name);
		this.music.loop = true;
		this.music.volume = (fadeIn > 0f) ? 0f : volume;
		this.musicTarget = volume;
		this.musicStep = fadeIn;
		this.music.Play();
	}

	/// <summary>
	/// The music volume moves toward target by step each frame.
	/// </summary>
	public void fadeOutMusic(float target, float step)
	{
		this.musicTarget = target;
		this.musicStep = step;
	}

	public void stopMusic()
	{
		this.music.Stop();
	}

	public void addReverbFilter()
	{
		if (Camera.main.GetComponent<AudioReverbFilter>() == null)
		{
			Camera.main.gameObject.AddComponent<AudioReverbFilter>();
		}
	}

	public void removeReverbFilter()
	{
		AudioReverbFilter filter = Camera.main.GetComponent<AudioReverbFilter>();
		if (filter != null)
		{
			Destroy(filter);
		}
	}

	private void Update()
	{
		if (this.voiceTimer > 0)
		{
			this.voiceTimer--;
		}
		this.music.volume = Mathf.MoveTowards(this.music.volume, this.musicTarget, this.musicStep);
	}
}
