/// <summary>
/// Five languages as enum values, with ENGLISH first at zero.
/// </summary>
public enum BBLanguage {
	ENGLISH,
	FRENCH,
	SPANISH,
	ITALIAN,
	GERMAN
}
