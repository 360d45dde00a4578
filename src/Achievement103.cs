/// <summary>
/// Touch all four sides of the block. The side is Block_triger's TrigerType: 1 left, 2 top,
/// 3 right, 4 bottom.
/// </summary>
public class Achievement103 : BaseAchievement
{
	const int ALL_SIDES = (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4);

	public static void Progress(int side)
	{
		if (side < 1 || side > 4)
		{
			return;
		}
		AddFlag(103, "sides", 1 << side, ALL_SIDES);
	}
}
