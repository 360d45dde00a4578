/// <summary>
/// Ragdoll skins. The values index SkinManager's skin list and name the skin menu's buttons.
/// </summary>
public enum SkinEnum
{
	Dummy = 0,
	Zombi = 1,
	Robot = 2
}
