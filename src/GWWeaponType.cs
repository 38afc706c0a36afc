/// <summary>
/// A weapon record's wepType in upper case; also the slot an inventory weapon or a pickup fills.
/// </summary>
public enum GWWeaponType
{
	MELEE,
	RANGED
}
