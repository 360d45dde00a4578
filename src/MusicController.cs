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
		if (_instance != null)
		{
			_instance.Play(_instance._menuMusic, _instance._sandboxMenuMusic);
		}
	}

	public static void PlayGameMusic()
	{
		if (_instance != null)
		{
			_instance.Play(_instance._gameMusic, _instance._sandboxGameMusic);
		}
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
	/// Plays the story track, or in the sandbox lab the sandbox track when it is set. A track that
	/// is already playing goes on rather than starting over.
	/// </summary>
	void Play(AudioClip storyClip, AudioClip sandboxClip)
	{
		AudioClip clip = storyClip;
		if (GameMode.GetInSandbox() && sandboxClip != null)
		{
			clip = sandboxClip;
		}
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
