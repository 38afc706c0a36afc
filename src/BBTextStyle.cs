/// <summary>
/// Three text styles, NORMAL (the default value 0), BOLD and ITALIC.
/// </summary>
public enum BBTextStyle
{
	NORMAL,
	BOLD,
	ITALIC
}
