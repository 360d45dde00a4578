using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon and effect sounds and the three volumes (main, music, effects) in decibels. Callers use
/// the static methods, which play nothing until Awake has set the instance. The volumes are kept
/// in PlayerPrefs; the effect volume applies to the weapon sounds, to this object's sounds and to
/// UISounds, the music volume to MusicController.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// The quietest level of the sliders; at or below it a volume is silent.
	/// </summary>
	const float MIN_DECIBEL = -80f;
	/// <summary>
	/// How much quieter everything sounds while the ragdoll's head is under water.
	/// </summary>
	const float UNDERWATER_DECIBEL = -12f;

	const string PREFS_SAVED = "volumes_saved";
	const string PREFS_MAIN = "volume_main";
	const string PREFS_MUSIC = "volume_music";
	const string PREFS_SFX = "volume_sfx";

	public static float mainVolume = 0f;
	public static float musicVolume = -5f;
	public static float sfxVolume = 0f;

	[SerializeField]
	WeaponSoundSelector[] weaponSoundSelector;

	/// <summary>
	/// Plays the sounds that have no source of their own: explosions, piranhas, splashes.
	/// </summary>
	AudioSource _audioSource;

	static SoundManager _instance = null;
	static bool _muted = false;
	static bool _underwater = false;
	static float _gameSpeed = 1f;

	/// <summary>
	/// Weapon sources played through here, with the pitch and loop volume they were given, so a
	/// change of game speed or volume reaches the sounds still playing.
	/// </summary>
	class PlayedSource
	{
		public float pitch = 1f;
		public float idleVolume = -1f;
	}
	static Dictionary<AudioSource, PlayedSource> _sources = new Dictionary<AudioSource, PlayedSource>();

	void Awake()
	{
		_instance = this;
		_audioSource = GetComponent<AudioSource>();
		_sources.Clear();
		if (PlayerPrefs.GetInt(PREFS_SAVED) == 1)
		{
			mainVolume = PlayerPrefs.GetInt(PREFS_MAIN) / 100f;
			musicVolume = PlayerPrefs.GetInt(PREFS_MUSIC) / 100f;
			sfxVolume = PlayerPrefs.GetInt(PREFS_SFX) / 100f;
		}
	}

	void Start()
	{
		ApplyVolumes();
	}

	#region VOLUMES
	/// <summary>
	/// Decibels to a linear gain: 0 dB is 1, -20 dB is 0.1.
	/// </summary>
	public static float DecibelToLinear(float dB)
	{
		return (float)System.Math.Pow(10.0, dB / 20.0);
	}

	/// <summary>
	/// A linear gain to decibels, never below MIN_DECIBEL.
	/// </summary>
	public static float LinearToDecibel(float linear)
	{
		if (linear <= 0f)
		{
			return MIN_DECIBEL;
		}
		return Mathf.Max(MIN_DECIBEL, (float)(20.0 * System.Math.Log10(linear)));
	}

	/// <summary>
	/// The setters take the linear value of a pause menu slider.
	/// </summary>
	public static void SetMainVolume(float linear)
	{
		mainVolume = LinearToDecibel(linear);
		SaveVolumes();
		ApplyVolumes();
	}

	public static void SetMusicVolume(float linear)
	{
		musicVolume = LinearToDecibel(linear);
		SaveVolumes();
		ApplyVolumes();
	}

	public static void SetSFXVolume(float linear)
	{
		sfxVolume = LinearToDecibel(linear);
		SaveVolumes();
		ApplyVolumes();
	}

	/// <summary>
	/// Silences everything while an ad shows, and gives the sound back after.
	/// </summary>
	public static void MuteAllSounds(bool mute)
	{
		_muted = mute;
		ApplyVolumes();
	}

	/// <summary>
	/// Muffles everything while the ragdoll's head is under water.
	/// </summary>
	public static void UnderwaterEffect(bool underwater)
	{
		if (_underwater == underwater)
		{
			return;
		}
		_underwater = underwater;
		ApplyVolumes();
	}

	public static float GetSFXGain()
	{
		return GetMainGain() * GainOf(sfxVolume);
	}

	public static float GetMusicGain()
	{
		return GetMainGain() * GainOf(musicVolume);
	}

	static float GetMainGain()
	{
		if (_muted)
		{
			return 0f;
		}
		float gain = GainOf(mainVolume);
		if (_underwater)
		{
			gain *= DecibelToLinear(UNDERWATER_DECIBEL);
		}
		return gain;
	}

	static float GainOf(float dB)
	{
		return dB <= MIN_DECIBEL ? 0f : DecibelToLinear(dB);
	}

	static void SaveVolumes()
	{
		PlayerPrefs.SetInt(PREFS_MAIN, (int)System.Math.Round(mainVolume * 100f));
		PlayerPrefs.SetInt(PREFS_MUSIC, (int)System.Math.Round(musicVolume * 100f));
		PlayerPrefs.SetInt(PREFS_SFX, (int)System.Math.Round(sfxVolume * 100f));
		PlayerPrefs.SetInt(PREFS_SAVED, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the source volumes from the current gains: this object's and UISounds' sources, the
	/// looped weapon sounds, and the music. UISounds calls it when it starts, as it comes later.
	/// </summary>
	public static void ApplyVolumes()
	{
		float sfx = GetSFXGain();
		if (_instance != null && _instance._audioSource != null)
		{
			_instance._audioSource.volume = sfx;
		}
		if (UISounds.instance != null)
		{
			AudioSource uiSource = UISounds.instance.GetComponent<AudioSource>();
			if (uiSource != null)
			{
				uiSource.volume = sfx;
			}
		}
		RemoveDestroyedSources();
		foreach (KeyValuePair<AudioSource, PlayedSource> pair in _sources)
		{
			if (pair.Value.idleVolume >= 0f)
			{
				pair.Key.volume = pair.Value.idleVolume * sfx;
			}
		}
		MusicController.UpdateVolume();
	}
	#endregion

	#region WEAPONS
	/// <summary>
	/// Sets the pitch of the weapon sounds that are playing to follow the game speed; sounds
	/// started later get it too.
	/// </summary>
	public static void SetGameSpeed(float speed)
	{
		_gameSpeed = speed;
		RemoveDestroyedSources();
		foreach (KeyValuePair<AudioSource, PlayedSource> pair in _sources)
		{
			if (pair.Key.isPlaying)
			{
				pair.Key.pitch = pair.Value.pitch * _gameSpeed;
			}
		}
	}

	/// <summary>
	/// A clip of the type, and the source that plays it (this object's source when null); null,
	/// logged under the caller's name, when either is missing, and without a log before Awake.
	/// </summary>
	static AudioClip GetClip(ref AudioSource audioSource, WeaponSoundType type, string caller)
	{
		if (_instance == null)
		{
			return null;
		}
		if (audioSource == null)
		{
			audioSource = _instance._audioSource;
		}
		AudioClip audioClip = _instance.GetAudioClipByEnum(type);
		if (audioSource == null || audioClip == null)
		{
			Debug.Log("SoundManager." + caller + ": no source or clip for " + type);
			return null;
		}
		return audioClip;
	}

	/// <summary>
	/// Plays one of the clips of the type once on the source (this object's source when null).
	/// </summary>
	public static void PlaySoundWeapon(AudioSource audioSource, WeaponSoundType type, float volume = 1f, bool randomPitch = false)
	{
		AudioClip audioClip = GetClip(ref audioSource, type, "PlaySoundWeapon");
		if (audioClip == null)
		{
			return;
		}
		SetPitch(audioSource, randomPitch ? Random.Range(0.9f, 1.1f) : 1f, -1f);
		audioSource.PlayOneShot(audioClip, volume * GetSFXGain());
	}

	/// <summary>
	/// Loops a clip of the type on the source until the source is stopped or given another clip.
	/// </summary>
	public static void SetIdleSound(AudioSource audioSource, WeaponSoundType type, float volume = 1f, bool randomPitch = true, float defaultPitch = 1f)
	{
		AudioClip audioClip = GetClip(ref audioSource, type, "SetIdleSound");
		if (audioClip == null)
		{
			return;
		}
		SetPitch(audioSource, randomPitch ? Random.Range(0.9f, 1.1f) : defaultPitch, volume);
		audioSource.clip = audioClip;
		audioSource.loop = true;
		audioSource.volume = volume * GetSFXGain();
		audioSource.Play();
	}

	public static void PlayBarrelExplosion()
	{
		PlaySoundWeapon(null, WeaponSoundType.BARREL_EXPLOSION, 1f, true);
	}

	public static void PlayPiranhas(float volume)
	{
		PlaySoundWeapon(null, WeaponSoundType.PIRANHAS, volume, true);
	}

	public static void PlayWaterSplash(float volume)
	{
		PlaySoundWeapon(null, WeaponSoundType.WATER_SPLASH, volume, true);
	}

	/// <summary>
	/// Remembers the source's own pitch and sets it scaled by the game speed. idleVolume is the
	/// volume of a looped sound, or -1 for one-shots, which keep the loop volume already set.
	/// </summary>
	static void SetPitch(AudioSource audioSource, float pitch, float idleVolume)
	{
		PlayedSource played;
		if (!_sources.TryGetValue(audioSource, out played))
		{
			played = new PlayedSource();
			_sources.Add(audioSource, played);
		}
		played.pitch = pitch;
		if (idleVolume >= 0f)
		{
			played.idleVolume = idleVolume;
		}
		audioSource.pitch = pitch * _gameSpeed;
	}

	static void RemoveDestroyedSources()
	{
		List<AudioSource> destroyed = null;
		foreach (AudioSource source in _sources.Keys)
		{
			if (source == null)
			{
				if (destroyed == null)
				{
					destroyed = new List<AudioSource>();
				}
				destroyed.Add(source);
			}
		}
		if (destroyed != null)
		{
			for (int i = 0; i < destroyed.Count; i++)
			{
				_sources.Remove(destroyed[i]);
			}
		}
	}

	/// <summary>
	/// A random clip of the type, or null when the list has none.
	/// </summary>
	AudioClip GetAudioClipByEnum(WeaponSoundType type)
	{
		if (weaponSoundSelector == null)
		{
			Debug.Log("please initialize SoundManager component!");
			return null;
		}
		for (int i = 0, length = weaponSoundSelector.Length; i < length; i++)
		{
			WeaponSoundSelector selector = weaponSoundSelector[i];
			if (selector != null && selector.type == type && selector.audioClips != null && selector.audioClips.Length > 0)
			{
				return selector.audioClips[Random.Range(0, selector.audioClips.Length)];
			}
		}
		return null;
	}
	#endregion
}
