/// <summary>
/// Part types of the ragdoll, as RagdollPart.GetPartType returns them and the skins index their
/// sprites. "0" limbs are the upper ones (upper arm, thigh), "1" the lower ones.
/// </summary>
public enum RagdollParts
{
	BODY = 0,
	HEAD = 1,
	L_HAND_0 = 2,
	L_HAND_1 = 3,
	R_HAND_0 = 4,
	R_HAND_1 = 5,
	L_LEG_0 = 6,
	L_LEG_1 = 7,
	R_LEG_0 = 8,
	R_LEG_1 = 9
}
