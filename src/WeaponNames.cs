/// <summary>
/// Named ids that weapons test against their GridElement. Three kinds of id share this list:
/// weapon types (GridElement.GetWeaponType, the PlacementGrid weapon ids), placement codes
/// (GridElement.GetMyPlacement: 1 floor, 2 left wall, 3 right wall, 4 roof, 5 centre, 6 to 9 block
/// sides) and placement modes (GridElement.SetMyPlacementMode, PlacementGrid zone flags).
/// </summary>
public enum WeaponNames
{
	// Weapon types. The first four share the index of the floor traps; SPIKES_1 to SPIKES_3 (the
	// spring and its left and right variants) read one upgrade level, under SPIKES_1.
	SPIKES_0 = PlacementGrid.MINE,
	SPIKES_1 = PlacementGrid.SPRING,
	SPIKES_2 = PlacementGrid.SPRING_L,
	SPIKES_3 = PlacementGrid.SPRING_R,
	WEAPON_AXE = PlacementGrid.AXE,

	// Placement codes of the four block sides: a weapon mounted on the block hides without a hider.
	TRAP_PUSH = 6,
	LADDER = 7,
	BOMB = 8,
	FIREWORK = 9,

	// Placement mode of the level 2 rocket launcher: walls, floor, roof and every block side.
	WEAPON_ROCKET_2 = PlacementGrid.WALLS | PlacementGrid.FLOOR | PlacementGrid.ROOF
		| PlacementGrid.BLOCK_LEFT | PlacementGrid.BLOCK_RIGHT | PlacementGrid.BLOCK_TOP | PlacementGrid.BLOCK_BOTTOM
}
