/// <summary>
/// Weapon types; each value is the PlacementGrid weapon id of the same weapon, so a value cast
/// to int compares with GridElement.GetWeaponType().
/// </summary>
public enum WeaponType
{
	TELEPORT = PlacementGrid.TELEPORT,
	BLOCK = PlacementGrid.BLOCK,
	LIGHTNING = PlacementGrid.LIGHTNING,
	// The rocket launcher (bazooka).
	RPG = PlacementGrid.ROCKET,
	DISCO_LIGHT = PlacementGrid.DISCO,
	MINI_LASER = PlacementGrid.MINI_LASER
}
