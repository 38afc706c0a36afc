/// <summary>
/// One GWPlayerDamageAvatar entry: the avatar sprite shown while health is above healthMinPercent.
/// </summary>
[System.Serializable]
public class GWDamageState
{
	public float healthMinPercent;
	public string avatarSprite;
}
