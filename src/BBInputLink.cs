using UnityEngine;

/// <summary>
/// Asks the player for free text and stores it as an item, so that later links can test for it like
/// any other item.
/// </summary>
public class BBInputLink : BBPopupLink {
	
	public string inputID;
	/*
	 * The input link is used to create a textfield for player input. It then creates an item for the player
	 * with the input used as the quantity of that item lets the player continue on to the next part
	 */
	
	public BBInputLink(BBHashTable aRecord) : base(aRecord) {
		if(record["inputID"] != null)
			inputID = record["inputID"] as string;
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.RIDDLE;
	}
	
	/*
	 * Brings up the custom popup with "input limk content" as the content and "input link ok" as 
	 * the continue button
	 */
	override public void doPopup() {
		// Page buttons are hidden while the popup is open, and finishPopup hands control back to
		// the popup delegate.
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		
		GWPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("input link content"));
		GWPopupPanel.sharedPopupPanel.buttonCount = 1;
		GWPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("input link ok"));
		GWPopupPanel.sharedPopupPanel.setButtonAction(0,"acceptTrade", this);
		GWPopupPanel.sharedPopupPanel.setInputLabel(BBConfigManager.instance.stringForKey("input link placeholder"));
		GWPopupPanel.sharedPopupPanel.showPopup();
	}
	
	/*
	 * If the character hasn't typed anything in, we give him the default input,
	 * then the action is treated as an item pickup
	 */
	override public void performPopupButtonAction(int actionIndex) {
		string guess = GWPopupPanel.sharedPopupPanel.inputString();
		Debug.Log("Guess: " + guess);
		
		// When the field still shows the placeholder text, it counts as no input and the
		// configured default is stored instead.
		if(guess == BBConfigManager.instance.stringForKey("input link placeholder"))
			guess = BBConfigManager.instance.stringForKey("input link no input default");
		
		// replace string with replacement so character gets that as input
		BBInventoryItem item = new BBInventoryItem(inputID,"playerName",guess);
        BBGameController.instance.character.pickupItem(item);
		
		//register an item pickup for the character
		BBInventoryItem linkItem = new BBInventoryItem(gameID,"roll",gameID,1,0);
        BBGameController.instance.character.pickupItem(linkItem);
		BBGameController.instance.character.refreshStats();
		finishPopup();
	}
}
