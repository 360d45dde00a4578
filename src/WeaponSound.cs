using UnityEngine;

/// <summary>
/// Named weapon sounds; each plays once on the weapon's source with a slightly random pitch,
/// through SoundManager.
/// </summary>
public static class WeaponSound
{
	public static void PlayBugAttack(AudioSource audioSource, float volume)
	{
		SoundManager.PlaySoundWeapon(audioSource, WeaponSoundType.BUG_ATTACK, volume, true);
	}

	public static void PlayBugJump(AudioSource audioSource, float volume)
	{
		SoundManager.PlaySoundWeapon(audioSource, WeaponSoundType.BUG_JUMP, volume, true);
	}

	public static void PlayHideWeapon(AudioSource audioSource, float volume)
	{
		SoundManager.PlaySoundWeapon(audioSource, WeaponSoundType.HIDE_WEAPON, volume, true);
	}

	public static void PlayRocketLaunch(AudioSource audioSource, float volume)
	{
		SoundManager.PlaySoundWeapon(audioSource, WeaponSoundType.ROCKET_LAUNCH, volume, true);
	}

	public static void PlaySaw(AudioSource audioSource, float volume)
	{
		SoundManager.PlaySoundWeapon(audioSource, WeaponSoundType.SAW, volume, true);
	}
}
