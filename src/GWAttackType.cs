/// <summary>
/// Which weapon a chance or damage figure is worked out for; RELEVANT uses the one the fighter would use now.
/// </summary>
public enum GWAttackType
{
	RELEVANT,
	MELEE,
	RANGED
}
