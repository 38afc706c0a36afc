using UnityEngine;

/// <summary>
/// Gives the character an item up to pickupsAllowed times, limited also by the per-section trade
/// cap.
/// </summary>
public class BBItemLink : BBPopupLink {
	
	/*
	 * key to be compared with character inventory.  Should match a key sent to
	 * the character when an item is picked up, and the delegate action should add
	 * these items to the character in such cases where the corresponding item.
	 * ex. for a loaf of bread the story should send pickupItem("bread") the item
	 * object should check the characters inventory for the item withKey:"bread"
	 * and appropriately increment 
	 */
	
	
	public int quantity;
	public string tradeDescription;
	/// <summary>
	/// With the default of 1, a single pickup disables the link.
	/// </summary>
	public int pickupsAllowed = 1;
	
	public BBItemLink(BBHashTable aRecord) : base(aRecord) {
		quantity = 1;
		if(record["qty"] != null)
			quantity = BBSystemHelper.intFromHashObject(record["qty"]);
		if(record["description"] != null)
			tradeDescription = record["description"] as string;
		if(record["pickupsAllowed"] != null)
			pickupsAllowed = BBSystemHelper.intFromHashObject(record["pickupsAllowed"]);
		
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.ITEM;
	}
	
	override public bool isActiveFor(BBCharacter character) {
		// check trade was made toggle
		// can user have gotten this item *karma check
		string karmaKey = "traded" + gameID;
		// The "traded"+gameID item counts how many pickups have already come from this link.
		if(character.inventoryItemQuantity(karmaKey) >= pickupsAllowed)
			return false;
		
		// check trade limit toggle
		int levelTradeLimit = BBConfigManager.instance.intForKey("maximumTradesPerSection");
		if(levelTradeLimit > 0) {
			int characterTradeCount = character.inventoryItemQuantity("tradeWasMade");
			if(characterTradeCount >= levelTradeLimit)
				return false;
		}
		
		return true;
	}
	
	/*
	 *  these "karma checks" tell us if the character has already gotten the item
	 *  from this link.  Each pickup gives the character an item with a unique
	 *  "traded" key, and once they hold pickupsAllowed of those the link is disabled.
	 *  Each pickup also counts toward the section's trade limit.
	 */
	public void applyTrade(BBCharacter character) {
		// Checked again here so that a stale popup cannot grant more than the limits allow.
		if(!isActiveFor(character))
			return;
		
		// The item is granted before the counters are bumped, and all three happen together or not
		// at all.
		character.pickupItemWithID(gameID, quantity);
		
		string karmaKey = "traded" + gameID;
		BBInventoryItem karmaItem = new BBInventoryItem(karmaKey,"trade",karmaKey);
		character.pickupItem(karmaItem);
		
		BBInventoryItem tradeCount = new BBInventoryItem("tradeWasMade","trade","tradeWasMade");
		character.pickupItem(tradeCount);
	}
	
	override public void doPopup() {
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		
		string desc = BBConfigManager.instance.stringForKey("item description");
		// A record without a "description" gives a null tradeDescription, which is inserted into
		// the text as nothing.
		desc = desc.Replace("<insert>", tradeDescription);
		
		GWPopupPanel.sharedPopupPanel.setPopupContents(desc);
		GWPopupPanel.sharedPopupPanel.buttonCount = 2;
		GWPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("item accept"));
		GWPopupPanel.sharedPopupPanel.setButtonAction(0,"acceptTrade", this);
		GWPopupPanel.sharedPopupPanel.setButtonLabel(1,BBConfigManager.instance.stringForKey("item cancel"));
		GWPopupPanel.sharedPopupPanel.setButtonAction(1,"cancelTrade", this);
		GWPopupPanel.sharedPopupPanel.showPopup();
	}
	
	override public void performPopupButtonAction(int actionIndex) {
		// Any index other than 0 counts as cancel.
		if(actionIndex == 0)
			acceptTrade();
		else
			cancelTrade();
	}
	
	private void acceptTrade() {
		applyTrade(BBGameController.instance.character);
		BBGameController.instance.character.refreshStats();
		finishPopup();
	}
	
	private void cancelTrade() {
		finishPopup();
	}
}
