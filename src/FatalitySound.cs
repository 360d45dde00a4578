/*
 * Plays sound clips chosen by FatalitySoundType from type-to-clip pairs set in the inspector. The
 * static methods go through the instance whose Start ran last, so calls made before any Start are
 * ignored. PlayFatalitySound layers one-shot sounds, SetIdleSound loops one clip on a source, and
 * BuildingMode stops the default source. Both play methods fall back to the AudioSource on the
 * same object when none is passed.
 */
using UnityEngine;

[System.Serializable]
public class FatalitySoundSelector
{
    public FatalitySoundType type;
    public AudioClip audioClip;
}

public class FatalitySound : MonoBehaviour
{
    [SerializeField]
    FatalitySoundSelector[] fatalitySoundSelector;

    AudioSource _defaultAudioSource;

    static FatalitySound _instance = null;

    // Use this for initialization
    void Start()
    {
        // Assigned in Start rather than Awake, so calls made from other objects' Awake come before
        // it and are ignored.
        _instance = this;

        _defaultAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Linear search: with duplicate types the first entry wins, and an unmatched type or an unset
    /// array returns null.
    /// </summary>
    AudioClip GetAudioClipByEnum(FatalitySoundType type)
    {
        if (fatalitySoundSelector == null)
        {
            Debug.Log("please initialize WeaponSound component!");
            return null;
        }

        for (int i = 0, length = fatalitySoundSelector.Length; i < length; i++)
        {
            if (fatalitySoundSelector[i].type == type)
            {
                return fatalitySoundSelector[i].audioClip;
            }
        }

        return null;
    }

    public static void PlayFatalitySound(FatalitySoundType soundConst, AudioSource audioSource = null, float volume = 1.0f, bool isRandomPitch = true, float defaultPitch = 1)
    {
        if (_instance == null)
        {
            Debug.Log("FatalitySound.PlayFatalitySound ERROR _instance == null");
            return;
        }

        if (audioSource == null)
        {
            audioSource = _instance._defaultAudioSource;
        }

        if (audioSource == null)
        {
            Debug.Log("FatalitySound.PlayFatalitySound ERROR audioSource is null");
            return;
        }



        AudioClip audioClip = _instance.GetAudioClipByEnum(soundConst);

        if (audioClip == null)
        {
            Debug.Log("FatalitySound.PlayFatalitySound ERROR audioClip is null");
            return;
        }

        if (isRandomPitch)
        {
            // The pitch stays on the source afterwards and also affects its later sounds; a value
            // such as 0.95 plays the clip slightly lower and slower.
            audioSource.pitch = Random.Range(0.9f, 1.1f);
        }
        else
        {
            audioSource.pitch = defaultPitch;
        }

        // PlayOneShot overlaps with whatever the source is already playing, and volume scales only
        // this shot.
        audioSource.PlayOneShot(audioClip, volume);
    }

    /// <summary>
    /// Unlike PlayFatalitySound, a missing instance returns without a log. The source's clip, loop
    /// and volume are overwritten, so any clip already on that source is replaced.
    /// </summary>
    public static void SetIdleSound(AudioSource audioSource, FatalitySoundType soundConst, float volume = 1.0f, bool isRandomPitch = true, float defaultPitch = 1)
    {
        if (_instance == null)
        {
            return;
        }

        if (audioSource == null)
        {
            audioSource = _instance._defaultAudioSource;
        }

        if (audioSource == null)
        {
            Debug.Log("FatalitySound.PlayFatalitySound ERROR audioSource is null");
            return;
        }



        AudioClip audioClip = _instance.GetAudioClipByEnum(soundConst);

        if (audioClip == null)
        {
            Debug.Log("FatalitySound.PlayFatalitySound ERROR audioClip is null");
            return;
        }

        if (isRandomPitch)
        {
            audioSource.pitch = Random.Range(0.9f, 1.1f);
        }
        else
        {
            audioSource.pitch = defaultPitch;
        }

        audioSource.clip = audioClip;
        audioSource.loop = true;
        audioSource.volume = volume;

        audioSource.Play();
    }

    /// <summary>
    /// Only the default source is stopped; idle loops started on a passed-in source keep playing.
    /// </summary>
    public static void BuildingMode()
    {
        if (FatalitySound._instance == null)
        {
            return;
        }

        FatalitySound._instance.StopIdleSound();
    }

    private void StopIdleSound()
    {
        if (_defaultAudioSource != null && _defaultAudioSource.isPlaying)
        {
            _defaultAudioSource.Stop();
        }
    }

 
}
