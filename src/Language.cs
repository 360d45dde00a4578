/// <summary>
/// Languages of the texts. The value is the index of the language dropdown in the pause menu, so
/// the order must follow the dropdown. NULL means "the current language" in Localization.GetText.
/// </summary>
public enum Language
{
	NULL = -1,
	English = 0,
	Russian = 1
}
