/// <summary>
/// Builds a roll link that always reports itself as a combat link and never as a simple roll. The
/// constructor copies the optional zombie count, round count, enemy list and proxy list from the
/// record; any absent key leaves its value at zero or its list empty. After a fight, pickupLinkItem
/// adds two "roll" items to the character: one keyed by the link's gameID, the other by gameID plus
/// WIN or LOSE.
/// </summary>
public class BBCombatLink : BBRollLink
{
	public int zombieCount;
	public int roundCount;
	public BBArrayList enemies = new BBArrayList();
	public BBArrayList proxies = new BBArrayList();
	
	public BBCombatLink(BBHashTable aRecord) : base(aRecord) {
		if (aRecord["zombieCount"] != null) {
			zombieCount = BBSystemHelper.intFromHashObject(aRecord["zombieCount"]);
		}
		
		if (aRecord["enemyID"] != null) {
			enemies.AddRange(aRecord["enemyID"] as BBArrayList);
		}
		
		if (aRecord["proxies"] != null) {
			proxies.AddRange(aRecord["proxies"] as BBArrayList);
		}
		
		if (aRecord["rounds"] != null) {
			roundCount = BBSystemHelper.intFromHashObject(aRecord["rounds"]);
		}
	}
	
	public override bool isSimpleRoll()
	{
		return false;
	}
	
	public override BBLinkType activeLinkType()
	{
		return BBLinkType.COMBAT;
	}  
	
	public void pickupLinkItem(bool didWin)
	{
		if (didWin) {
			pickupLinkItem("WIN");
		} else {
			pickupLinkItem("LOSE");	
		}
	}
	
	public void pickupLinkItem(string suffix)
	{
		BBInventoryItem itemForRoll = new BBInventoryItem(gameID, "roll", gameID, 1, 0);
		BBGameController.instance.character.pickupItem(itemForRoll);
		// Example: gameID "C12" with a win gives the items "C12" and "C12WIN", each with quantity
		// 1 and no slots. BBInventorySorter.filteredList skips "roll" items, so category lists
		// never show them.
		BBInventoryItem itemForWin = new BBInventoryItem(gameID + suffix, "roll", gameID + suffix, 1, 0);
		BBGameController.instance.character.pickupItem(itemForWin);
	}	
}
