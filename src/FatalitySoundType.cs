/// <summary>
/// Fatality sounds. FatalitySound finds the clip of each type in its FatalitySoundSelector list;
/// the one-shots go through PlayFatalitySound, the loop through SetIdleSound.
/// </summary>
public enum FatalitySoundType
{
	FATALITY_START,
	FATALITY_HIT,
	FATALITY_BLOOD,
	FATALITY_IDLE
}
