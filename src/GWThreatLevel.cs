/// <summary>
/// Four threat levels in rising order, LOW (0) to EXTREME (3).
/// </summary>
public enum GWThreatLevel
{
	LOW,
	MEDIUM,
	HIGH,
	EXTREME
}
