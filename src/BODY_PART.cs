/// <summary>
/// The head's part type (RagdollParts.HEAD) under the name the helmet code uses;
/// Ragdoll.GetPartByType takes it directly.
/// </summary>
public enum BODY_PART
{
	Head = 1
}
