/// <summary>
/// Rating shown for an armour save of 0..7; a lower save is better and 7 never saves.
/// </summary>
public enum GWArmourRating
{
	PERFECT,
	SUPERB,
	HEAVY,
	STRONG,
	GOOD,
	LIGHT,
	POOR,
	NONE
}
