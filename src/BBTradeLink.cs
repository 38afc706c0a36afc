using UnityEngine;

/// <summary>
/// Swaps requiredQuantity of one item for purchasedQuantity of another, up to an optional cap on
/// what the character holds.
/// </summary>
public class BBTradeLink : BBPopupLink {
	
	/*
	 * gameIDs are how character's keep track of their items.  Most the time required and purchased
	 * quantities should both just be 1.  Required is what you have to at least have at particular moment
	 * to make a trade, purchased is what you'll get in the character when you make the trade, while required
	 * is what will be subtracted from your character if they make  the tradeq
	 */
	
	public string requiredID;
	
	public int requiredQuantity;
	
	public string purchasedID;
	
	public int purchasedQuantity;
	
	public string tradeDescription;
	
	/// <summary>
	/// A value of 0 or less means no cap, and a record with no entry takes the config default.
	/// </summary>
	public int maximumAllowed;
	
	public BBTradeLink(BBHashTable aRecord) : base(aRecord) {
		requiredQuantity = 1;
		purchasedQuantity = 1;
		if(record["requiredID"] != null)
			requiredID = record["requiredID"] as string;
		
		if(record["requiredQty"] != null) {
			if(record["requiredQty"].GetType() == typeof(double)) {
				double requiredQty = (double)record["requiredQty"];
				requiredQuantity = (int)requiredQty;
			}
			else {
				requiredQuantity = int.Parse(record["requiredQty"] as string);
			}
				
		}
		
		if(record["purchasedID"] != null)
			purchasedID = record["purchasedID"] as string;
		
		if(record["purchasedQty"] != null) {
			if(record["purchasedQty"].GetType() == typeof(double)) {
				double purchasedQty = (double)record["purchasedQty"];
				purchasedQuantity = (int)purchasedQty;
			}
			else {
				purchasedQuantity = int.Parse(record["purchasedQty"] as string);
			}
		}
		
		if(record["description"] != null)
			tradeDescription = record["description"] as string;
		if(record["maxAllowed"] != null){
			if(record["maxAllowed"].GetType() == typeof(double)) {
				double maxQty = (double)record["maxAllowed"];
				maximumAllowed = (int)maxQty;
			}
			else {
				maximumAllowed = int.Parse(record["maxAllowed"] as string);
			}
		}
		else
			maximumAllowed = BBConfigManager.instance.intForKey("trade link max allowed default");
	}

	override public BBLinkType activeLinkType() {
		return BBLinkType.TRADE;
	}
	
	override public bool isActiveFor(BBCharacter character) {
		// The cap checks how much of the purchased item is held now, so once some is spent it can
		// be bought again.
		if(maximumAllowed > 0 && character.inventoryItemQuantity(purchasedID) >= maximumAllowed)
			return false;
		if(character.inventoryItemQuantity(requiredID) >= requiredQuantity)
			return true;
		return false;
	}
	
	
	/*
	 * This is called when the user has successfully made a trade. "requiredID" item is removed
	 * and purchasedID item is added.
	 */
	public void applyTrade(BBCharacter character) {
		// Checked again so that a trade cannot go through with too few items.
		if(!isActiveFor(character))
			return;
		// The required items are dropped first and then the purchase is given.
		character.dropItemWithID(requiredID, requiredQuantity);
		character.pickupItemWithID(purchasedID, purchasedQuantity);
		
		// Marks the trade as made. This also makes gameID carried, though isActiveFor here never
		// checks it.
		string karmaKey = "traded" + gameID;
		BBInventoryItem karmaItem = new BBInventoryItem(karmaKey,"roll",gameID);
		character.pickupItem(karmaItem);
		
	}
	
	override public void doPopup() {
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		
		string warning = BBConfigManager.instance.stringForKey("trade title");
		string cost    = BBConfigManager.instance.stringForKey("trade cost");
		
		// itemWithID returns null for IDs missing from the book, and the description lines then
		// throw.
		BBInventoryItem required  = itemWithID(requiredID, requiredQuantity);
		BBInventoryItem purchased = itemWithID(purchasedID, purchasedQuantity);
		
		warning = warning.Replace("<insert>", purchased.inventoryDescription());
		cost    = cost.Replace("<insert>",    required.inventoryDescription());

		GWPopupPanel.sharedPopupPanel.setPopupContents(warning + "\n" + cost + "\n" + tradeDescription);
		GWPopupPanel.sharedPopupPanel.buttonCount = 2;
		GWPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("trade accept"));
		GWPopupPanel.sharedPopupPanel.setButtonAction(0,"acceptTrade", this);
		GWPopupPanel.sharedPopupPanel.setButtonLabel(1,BBConfigManager.instance.stringForKey("trade cancel"));
		GWPopupPanel.sharedPopupPanel.setButtonAction(1,"cancelTrade", this);
		GWPopupPanel.sharedPopupPanel.showPopup();
	}
	
	override public void performPopupButtonAction(int actionIndex) {
		if(actionIndex == 0)
			acceptTrade();
		else
			cancelTrade();
	}
	
	private void acceptTrade() {
		applyTrade(BBGameController.instance.character);
		BBGameController.instance.character.refreshStats();
		BBNotificationServer.instance.postNotification("BBPlayTradeSound");
		finishPopup();
	}
	
	private void cancelTrade() {
		finishPopup();
	}
}
