/*
 * Inspector-editable pairing of a weapon sound type with its audio clips.
 */
using UnityEngine;


[System.Serializable]
public class WeaponSoundSelector
{
	public WeaponSoundType type;
	public AudioClip[] audioClips;
	
}
