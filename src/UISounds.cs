/*
 * Plays short UI and cartoon sound effects through one scene object, which static methods reach
 * through a shared instance. Start stores the instance and caches the AudioSource on the same
 * object and the one on its child named "cartoonSource". It then calls SoundManager.ApplyVolumes.
 * Most static players check the instance, the source and the clip for null, and do nothing if any
 * is missing. Sell and weapon-open sounds are throttled by static timers that Update advances each
 * frame. RemoveCartoonAudioSource unloads the cartoon clips and destroys the child source, after
 * which cartoon calls become no-ops.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
	/// <summary>
	/// Minimum seconds between two sell sounds; PlaySellWeapon plays only when _lastSell is greater
	/// than this.
	/// </summary>
	private static float MAX_SELL_DELAY = 0.3f;
    /// <summary>
    /// Minimum seconds between two weapon-open sounds, checked against _lastWeaponOpen.
    /// </summary>
    private static float WEAPON_OPEN_DELAY = 0.3f;
    /// <summary>
    /// Set in Start; if several UISounds objects start, the last one to run Start is the one every
    /// static method uses.
    /// </summary>
    private static UISounds _instance;
    [Header("UI")]
    [SerializeField]
    AudioClip _sellWeapon;
    [SerializeField]
    AudioClip _guiButton;
    [SerializeField]
    AudioClip _guiCategory;
    [SerializeField]
    AudioClip _placeWeapon;
    [SerializeField]
    AudioClip _placeWeaponMobile;
    [SerializeField]
    AudioClip _pickWeapon;
    [SerializeField]
    AudioClip _noPlaceWeapon;
    [SerializeField]
    AudioClip _achiveComplete;
    [SerializeField]
    AudioClip _newRecord;
    [SerializeField]
    AudioClip _newWeaponOpen;
    [SerializeField]
    AudioClip _showMenu;
    [SerializeField]
    AudioClip _hideMenu;
    [SerializeField]
    AudioClip _openRagdollDoor;
    [SerializeField]
    AudioClip _closeRagdollDoor;
    [SerializeField]
    AudioClip _swapRotationWeapon;
    [SerializeField]
    AudioClip _cleanScreen;
    [SerializeField]
    AudioClip _noMoney;
    [SerializeField]
    AudioClip _upgradeWeapon;
    [SerializeField]
    AudioClip _upgradeMenuSwitch;
    [Header("cartoon")]
    [SerializeField]
    AudioClip _cartoon_1_bulck;
    [SerializeField]
    AudioClip _cartoon_2_computerIdle;
    [SerializeField]
    AudioClip _cartoon_3_conveyor;
    [SerializeField]
    AudioClip _cartoon_4_stupidWhoop;
    [SerializeField]
    AudioClip _cartoon_5_redButton;
    [SerializeField]
    AudioClip _cartoon_6_moveRagdoll;
    [SerializeField]
    AudioClip _cartoon_7_mistery;

    /// <summary>
    /// Plays every UI clip, while cartoon clips go to _audioSourceCartoon, so destroying the
    /// cartoon child leaves these sounds working.
    /// </summary>
    AudioSource _audioSource;
    AudioSource _audioSourceCartoon;

    /// <summary>
    /// Seconds since the last accepted sell sound. It is static, starts at 0 and only grows while
    /// an instance runs Update, so a sell call in the first 0.3 s is ignored.
    /// </summary>
    private static float _lastSell;
    private static float _lastWeaponOpen;
    
    public static UISounds instance
    {
        get{return _instance;}
    }

	/// <summary>
	/// The object needs an AudioSource and a child named "cartoonSource" carrying one.
	/// SoundManager.ApplyVolumes is called only after both sources are cached.
	/// </summary>
	void Start ()
    {
        _instance = this;

        _audioSource = GetComponent<AudioSource>();
        _audioSourceCartoon = transform.Find("cartoonSource").gameObject.GetComponent<AudioSource>();
        SoundManager.ApplyVolumes();

    }
	
	/// <summary>
	/// Advances both throttle timers by the frame time; at 60 fps each frame adds about 0.0167 s,
	/// so about 18 frames must pass before a 0.3 s gate opens again.
	/// </summary>
	void Update ()
    {
        float dt = Time.deltaTime;
        _lastSell += dt;
        _lastWeaponOpen += dt;
    }
    /// <summary>
    /// Calls less than 0.3 s after the last accepted one are dropped without resetting the timer.
    /// The timer resets to 0 whenever the gate passes, even if no clip could be played. For
    /// example, calls at 0.0, 0.2 and 0.4 s after a pass play the first and third: 0.2 is not above
    /// 0.3, but 0.4 is.
    /// </summary>
    public static void PlaySellWeapon()
    {
        if(_lastSell > MAX_SELL_DELAY)
        {
            if(_instance != null && _instance._audioSource != null && _instance._sellWeapon != null)
            {
                _instance._audioSource.PlayOneShot(_instance._sellWeapon);
            }
            _lastSell = 0;
        }
    }
    /// <summary>
    /// Unthrottled, like the other players, so repeated calls overlap, because PlayOneShot does not
    /// stop clips already playing on the source.
    /// </summary>
    public static void PlayGuiButton()
    {
        if(_instance != null && _instance._audioSource != null && _instance._guiButton != null)
        {
            _instance._audioSource.PlayOneShot(_instance._guiButton);
        }
    }
    
    public static void PlayGuiCategory()
    {
        if(_instance != null && _instance._audioSource != null && _instance._guiCategory != null)
        {
            _instance._audioSource.PlayOneShot(_instance._guiCategory);
        }
    }
    
    /// <summary>
    /// Plays the _placeWeaponMobile clip.
    /// </summary>
    public static void PlayPlaceWeapon()
    {
        if(_instance != null && _instance._audioSource != null && _instance._placeWeaponMobile != null)
        {
            _instance._audioSource.PlayOneShot(_instance._placeWeaponMobile);
        }
    }


    
    public static void PlayPickWeapon()
    {
        if(_instance != null && _instance._audioSource != null && _instance._pickWeapon != null)
        {
            _instance._audioSource.PlayOneShot(_instance._pickWeapon);
        }
    }
    
    public static void NoPlaceWeapon()
    {
        if(_instance != null && _instance._audioSource != null && _instance._noPlaceWeapon != null)
        {
            _instance._audioSource.PlayOneShot(_instance._noPlaceWeapon);
        }
    }
    public static void AchiveComplete()
    {
		if(_instance != null && _instance._audioSource != null && _instance._achiveComplete != null)
        {
            _instance._audioSource.PlayOneShot(_instance._achiveComplete);
        }
    }
    /// <summary>
    /// This is an instance method, so callers need a reference such as UISounds.instance rather
    /// than calling it on the class.
    /// </summary>
    public void NewRecord()
    {
        _audioSource.PlayOneShot(_newRecord);
    }

    /// <summary>
    /// Uses the same throttle as PlaySellWeapon, with its own timer and WEAPON_OPEN_DELAY, so a
    /// burst of unlocks within 0.3 s gives a single sound.
    /// </summary>
    public static void NewWeaponOpen()
    {
        if(_lastWeaponOpen > WEAPON_OPEN_DELAY)
        {
            if(_instance != null && _instance._audioSource != null && _instance._newWeaponOpen != null)
            {
                _instance._audioSource.PlayOneShot(_instance._newWeaponOpen);
            }
            
            _lastWeaponOpen = 0;
        }
    }

    public static void ShowMenu()
    {
        if(_instance != null && _instance._audioSource != null && _instance._showMenu != null)
        {
            _instance._audioSource.PlayOneShot(_instance._showMenu);
        }
    }
    
    public static void HideMenu()
    {
        if(_instance != null && _instance._audioSource != null && _instance._hideMenu != null)
        {
            _instance._audioSource.PlayOneShot(_instance._hideMenu);
        }
    }
    
    public static void OpenRagdollDoor()
    {
        if(_instance != null && _instance._audioSource != null && _instance._openRagdollDoor != null)
        {
            _instance._audioSource.PlayOneShot(_instance._openRagdollDoor);
        }
    }
    
    public static void CloseRagdollDoor()
    {
        if(_instance != null && _instance._audioSource != null && _instance._closeRagdollDoor != null)
        {
            _instance._audioSource.PlayOneShot(_instance._closeRagdollDoor);
        }
    }
    public static void SwapRotationWeapon()
    {
        if(_instance != null && _instance._audioSource != null && _instance._swapRotationWeapon != null)
        {
            _instance._audioSource.PlayOneShot(_instance._swapRotationWeapon);
        }
    }
	public static void CleanScreen()
	{
		if(_instance != null && _instance._audioSource != null && _instance._cleanScreen != null)
		{
			_instance._audioSource.PlayOneShot(_instance._cleanScreen);
		}
	}

    #region CARTOON
    /// <summary>
    /// Cartoon clips play through _audioSourceCartoon. After RemoveCartoonAudioSource destroys that
    /// object, Unity's null comparison treats the cached reference as null, and these calls do
    /// nothing.
    /// </summary>
    public static void Cartoon_1()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_1_bulck != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_1_bulck);
        }
    }
    public static void Cartoon_2()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_2_computerIdle != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_2_computerIdle);
        }
    }
    public static void Cartoon_3()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_3_conveyor != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_3_conveyor);
        }
    }
    public static void Cartoon_4()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_4_stupidWhoop != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_4_stupidWhoop);
        }
    }
    public static void Cartoon_5()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_5_redButton != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_5_redButton);
        }
    }
    public static void Cartoon_6()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_6_moveRagdoll != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_6_moveRagdoll);
        }
    }
    public static void Cartoon_7()
    {
        if(_instance != null && _instance._audioSourceCartoon != null && _instance._cartoon_7_mistery != null)
        {
            _instance._audioSourceCartoon.PlayOneShot(_instance._cartoon_7_mistery);
        }
    }

    /// <summary>
    /// Frees the loaded sample data of all seven cartoon clips and destroys the "cartoonSource"
    /// child along with its AudioSource. It expects every cartoon clip to be assigned, since each
    /// one is unloaded without a null check.
    /// </summary>
    public static void RemoveCartoonAudioSource()
    {
        if(_instance != null)
        {
            Debug.Log("RemoveCartoonAudioSource");

            _instance._cartoon_1_bulck.UnloadAudioData();
            _instance._cartoon_2_computerIdle.UnloadAudioData();
            _instance._cartoon_3_conveyor.UnloadAudioData();
            _instance._cartoon_4_stupidWhoop.UnloadAudioData();
            _instance._cartoon_5_redButton.UnloadAudioData();
            _instance._cartoon_6_moveRagdoll.UnloadAudioData();
            _instance._cartoon_7_mistery.UnloadAudioData();

            Destroy(_instance.transform.Find("cartoonSource").gameObject);
        }
    }
    #endregion

    public static void NoMoney()
    {
        if(_instance != null && _instance._audioSource != null && _instance._noMoney != null)
        {
            _instance._audioSource.PlayOneShot(_instance._noMoney);
        }
    }

    public static void UpgradeWeapon()
    {
        if(_instance != null && _instance._audioSource != null && _instance._upgradeWeapon != null)
        {
            _instance._audioSource.PlayOneShot(_instance._upgradeWeapon);
        }
    }

    public static void UpgradeMenuSwitch()
    {
        if(_instance != null && _instance._audioSource != null && _instance._upgradeMenuSwitch != null)
        {
            _instance._audioSource.PlayOneShot(_instance._upgradeMenuSwitch);
        }
    }
}
