using UnityEngine;

/// <summary>
/// Loops the music: menu music in the main menu and in building mode, game music while a round
/// plays, each with its own track in the sandbox lab. Callers use the static methods, which do
/// nothing until Awake has set the instance.
/// </summary>
public class MusicController : MonoBehaviour
{
	[SerializeField]
	AudioClip _menuMusic;
	[SerializeField]
	AudioClip _gameMusic;
	/// <summary>
	/// The sandbox tracks; when one is not set the story track plays instead.
	/// </summary>
	[SerializeField]
	AudioClip _sandboxMenuMusic;
	[SerializeField]
	AudioClip _sandboxGameMusic;

	AudioSource _audioSource;

	static MusicController _instance = null;

	void Awake()
	{
		_instance = this;
		_audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		// The first scene starts with the menu music.
		PlayMenuMusic();
	}

	public static void PlayMenuMusic()
	{
		if (_instance == null)
		{
			return;
		}
		AudioClip clip = _instance._menuMusic;
		if (GameMode.GetInSandbox() && _instance._sandboxMenuMusic != null)
		{
			clip = _instance._sandboxMenuMusic;
		}
		_instance.Play(clip);
	}

	public static void PlayGameMusic()
	{
		if (_instance == null)
		{
			return;
		}
		AudioClip clip = _instance._gameMusic;
		if (GameMode.GetInSandbox() && _instance._sandboxGameMusic != null)
		{
			clip = _instance._sandboxGameMusic;
		}
		_instance.Play(clip);
	}

	/// <summary>
	/// Follows SoundManager's music volume.
	/// </summary>
	public static void UpdateVolume()
	{
		if (_instance != null && _instance._audioSource != null)
		{
			_instance._audioSource.volume = SoundManager.GetMusicGain();
		}
	}

	/// <summary>
	/// A track that is already playing goes on rather than starting over.
	/// </summary>
	void Play(AudioClip clip)
	{
		if (_audioSource == null || clip == null)
		{
			return;
		}
		_audioSource.volume = SoundManager.GetMusicGain();
		if (_audioSource.clip == clip && _audioSource.isPlaying)
		{
			return;
		}
		_audioSource.Stop();
		_audioSource.clip = clip;
		_audioSource.loop = true;
		_audioSource.Play();
	}
}
