/// <summary>
/// Kind of link button. ARROW is the same value as NORMAL: a plain link shows the arrow sprite.
/// </summary>
public enum BBLinkType {
	NORMAL,
	ARROW = NORMAL,
	BLOCK,
	ROLL,
	SKILL,
	STAT,
	COMBAT,
	TRADE,
	ITEM,
	RIDDLE
}
