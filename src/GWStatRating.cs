/// <summary>
/// Rating shown for a stat of 0..7; higher is better.
/// </summary>
public enum GWStatRating
{
	NONE,
	FEEBLE,
	POOR,
	AVERAGE,
	GOOD,
	GREAT,
	SUPERB,
	HEROIC
}
