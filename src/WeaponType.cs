/// <summary>
/// Weapon types; each value is the PlacementGrid weapon id of the same weapon, so a value cast
/// to int compares with GridElement.GetWeaponType().
/// </summary>
public enum WeaponType
{
	MINE = PlacementGrid.MINE,
	SPRING = PlacementGrid.SPRING,
	SPRING_L = PlacementGrid.SPRING_L,
	SPRING_R = PlacementGrid.SPRING_R,
	CROSSBOW = PlacementGrid.CROSSBOW,
	MINIGUN = PlacementGrid.MINIGUN,
	GUN = PlacementGrid.GUN,
	GRAVITY = PlacementGrid.GRAVITY,
	TELEPORT = PlacementGrid.TELEPORT,
	AXE = PlacementGrid.AXE,
	SAW = PlacementGrid.SAW,
	BLOCK = PlacementGrid.BLOCK,
	HOOK = PlacementGrid.HOOK,
	LIGHTNING = PlacementGrid.LIGHTNING,
	FIREGUN = PlacementGrid.FIREGUN,
	// The rocket launcher (bazooka).
	RPG = PlacementGrid.ROCKET,
	PERIODIC_FIRE = PlacementGrid.PERIODIC_FIRE,
	STAKE = PlacementGrid.STAKE,
	BARREL = PlacementGrid.BARREL,
	SHOTGUN = PlacementGrid.SHOTGUN,
	THUMBTACK = PlacementGrid.THUMBTACK,
	WATER_POOL = PlacementGrid.WATER_POOL,
	FIST = PlacementGrid.FIST,
	DISCO_LIGHT = PlacementGrid.DISCO,
	SAWGUN = PlacementGrid.SAWGUN,
	DEATHRAY = PlacementGrid.DEATHRAY,
	SPIKES = PlacementGrid.SPICKE,
	BLACKHOLE = PlacementGrid.BLACKHOLE,
	LASER = PlacementGrid.LASER,
	ZERO_GRAVITY = PlacementGrid.ZERO_GRAVITY,
	GRANATOMET = PlacementGrid.GRANATOMET,
	ACID = PlacementGrid.ACID,
	MONSTRO = PlacementGrid.MONSTRO,
	ICEGUN = PlacementGrid.ICEGUN,
	MINI_LASER = PlacementGrid.MINI_LASER,
	PERIODIC_SHOCK = PlacementGrid.PERIODIC_SHOCK,
	WALLS_WEAPONS = PlacementGrid.WALLS_WEAPONS,
	PERIODIC_ACID = PlacementGrid.PERIODIC_ACID,
	PERIODIC_ICE = PlacementGrid.PERIODIC_ICE
}
