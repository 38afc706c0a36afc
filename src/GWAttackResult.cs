/// <summary>
/// Outcome of one combat action; also sent to GWObjectShake by SendMessage.
/// </summary>
public enum GWAttackResult
{
	MISS,
	SHRUG,
	ARMOUR,
	HIT,
	ADVANCE,
	WITHDRAW,
	RELOAD
}
