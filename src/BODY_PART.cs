/// <summary>
/// The same part types (RagdollParts) under the names the helmet code uses; Ragdoll.GetPartByType
/// takes it directly.
/// </summary>
public enum BODY_PART
{
	Body = 0,
	Head = 1,
	LHand0 = 2,
	LHand1 = 3,
	RHand0 = 4,
	RHand1 = 5,
	LLeg0 = 6,
	LLeg1 = 7,
	RLeg0 = 8,
	RLeg1 = 9
}
