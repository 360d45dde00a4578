/// <summary>
/// Start values of a new story game.
/// </summary>
public static class GameCenter
{
	/// <summary>
	/// Dollars of a new or reset story game; the same as PlayerMoney.ResetMoney gives, enough for
	/// the first mine of the tutorial.
	/// </summary>
	public const int START_DOLLAR_COUNT = 75;
}
