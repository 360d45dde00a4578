/// <summary>
/// The speed choices of SpeedGameGUI.
/// </summary>
public enum GameSpeed
{
	SLOW_0_25,
	SLOW_0_50,
	DEFAULT,
	FAST_2_00
}
