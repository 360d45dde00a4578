/// <summary>
/// Weapon and trap sounds. SoundManager finds the clips of each type in its WeaponSoundSelector
/// list, which is filled in the Inspector.
/// </summary>
public enum WeaponSoundType
{
	BARREL_ROCKET_FLY,
	BARREL_EXPLOSION,
	BLACKHOLE_START,
	BLACKHOLE_IDLE,
	BLACKHOLE_END,
	BUG_ATTACK,
	BUG_JUMP,
	CROSSBOW_HIT_WALL,
	CROSSBOW_HIT_RAGDOLL,
	HIDE_WEAPON,
	MONSTER_DIE,
	PIRANHAS,
	POISONGUN_SHOOT,
	ROCKET_CHICKEN,
	ROCKET_LAUNCH,
	SAW,
	WATER_SPLASH
}
