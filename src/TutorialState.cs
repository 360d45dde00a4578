/// <summary>
/// Tutorial steps as stored by GameSave.SetTutorialProgress2 and shown by
/// GUIManager.SetTutorialStage2. Plain ints, since the callers compare them with the saved int.
/// </summary>
public static class TutorialState
{
	// The first message and the place-mine button.
	public const int START = 0;
	// The mine button was pressed; the mine has to be placed.
	public const int PLACE_MINE = 1;
	// The mine is on the grid; the GUI moves on to READY_TO_LAUNCH_WEAPONS at once.
	public const int MINE_PLACED = 2;
	// The start button is shown from here on.
	public const int READY_TO_LAUNCH_WEAPONS = 3;
	// The first round has ended; the player has to stop it.
	public const int ROUND_ENDED = 4;
	// Messages 5 to 7 are read one after the other with the next button.
	public const int AFTER_FIRST_ROUND = 5;
	public const int MONEY_INFO = 6;
	public const int ACHIEVEMENTS_INFO = 7;
	// The tutorial holder is no longer created from here on.
	public const int COMPLETED = 8;
	// Reached after a round once the player has a euro to spend on upgrades.
	public const int UPGRADES = 9;
}
