/// <summary>
/// Tutorial steps as stored by GameSave.SetTutorialProgress and shown by
/// GUIManager.SetTutorialStage. Plain ints, since the callers compare them with the saved int.
/// The steps without a name here are set by number: 0 the first message and the place-mine
/// button, 1 the mine to place, 4 the first round ended, 5 and 6 messages read with the next
/// button, 9 reached after a round once the player has a euro for upgrades.
/// </summary>
public static class TutorialState
{
	// The mine is on the grid; the GUI moves on to READY_TO_LAUNCH_WEAPONS at once.
	public const int MINE_PLACED = 2;
	// The start button is shown from here on.
	public const int READY_TO_LAUNCH_WEAPONS = 3;
	// The last message read with the next button.
	public const int ACHIEVEMENTS_INFO = 7;
	// The tutorial holder is no longer created from here on.
	public const int COMPLETED = 8;
}
