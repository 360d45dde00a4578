/// <summary>
/// Whether the round is running (GAME) or the pause menu is open (MENU); see Game.ChangeState.
/// </summary>
public enum GAME_STATE
{
	GAME,
	MENU
}
