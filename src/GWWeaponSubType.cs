/// <summary>
/// Three weapon kinds; unlike GWWeaponType this adds SHIELD as 2.
/// </summary>
public enum GWWeaponSubType
{
	MELEE,
	RANGED,
	SHIELD
}
