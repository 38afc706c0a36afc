/*
 * The class is intended to be subclassed for different roll types
 */
using UnityEngine;


/// <summary>
/// Base for dice links. The link item gameID records that the roll took place, which then blocks
/// the link.
/// </summary>
public class BBRollLink : BBStoryLink {
	
	public string gameID;
	public int totalRoll;
	public int diceCount = 2;
	
	public BBRollLink(BBHashTable aRecord) : base(aRecord) {
		if(record["dice"] != null) {
			// Record numbers may arrive as a double or as a string, and a double is cut down to an
			// int.
			if(record["dice"].GetType() == typeof(double)) {
				double diceCount = (double)record["dice"];
				this.diceCount = (int)diceCount;
			}
			else {
				this.diceCount = int.Parse(record["dice"] as string);
			}
		}
		
		if(record["gameID"] != null)
			gameID = record["gameID"] as string;
		
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.ROLL;
	}
	
	virtual public bool isSimpleRoll() {
		return true;
	}
	
	override public bool isActiveFor(BBCharacter character) {
		if(character.carryingItem(gameID))
			return false;
		return true;
	}
	
	virtual public void rollWithDiceThrower(BBDiceThrower thrower) {
		BBNotificationServer.instance.postNotification("BBDisableNavButtons");
		
		// This caps the link's stored diceCount at 6 for good, which also changes the minimums
		// that subclasses apply later.
		if(diceCount>6) diceCount = 6; //ensure dice don't fly off the screen
		
		thrower.throwDice(diceCount);
	}
	
	/*
	 * the quick roll is designed to give you results without doing any animation
	 * it's actually several methods collapsed into one, but can cause a minor flash
	 * at the rendering level
	 */
	virtual public void quickRoll(BBDiceThrower thrower) {
		if(diceCount>6) diceCount = 6; //ensure dice don't fly off the screen
		BBArrayList diceValues = randomDiceValues(diceCount);
		// Skips the animation by sending random face values straight to the delegate, the same way
		// the thrower reports a finished roll.
		thrower.rollDelegate.SendMessage(thrower.delegateMessage, diceValues, SendMessageOptions.DontRequireReceiver);
	}
	
	virtual public void rollDidCompleteWithTotal(int total) {
		totalRoll = total;
		// Storing the total also blocks the link, since isActiveFor checks for gameID.
		pickupLinkItem(total);
	}
	
	public void pickupLinkItem(int quantity) {
		BBInventoryItem item = new BBInventoryItem(gameID, "roll", gameID, quantity, 0);
		BBGameController.instance.character.pickupItem(item);
	}
	
	virtual public string multipartRollPopupIntroContent() {
		return BBConfigManager.instance.stringForKey("roll intro");
	}
	
	virtual public string multipartRollPopupIntroOKButton() {
		return BBConfigManager.instance.stringForKey("roll intro ok");
	}
	
	virtual public string simpleRollPopupContent() {
		string message = BBConfigManager.instance.stringForKey("roll final");
		message = message.Replace("<insert>", string.Empty + totalRoll);
		return message;
	}
	
	virtual public string simpleRollPopupOkButton() {
		return BBConfigManager.instance.stringForKey("roll finish");
	}
	
	virtual public string finalSoundName() {
		return null;
	}
	
	public static BBArrayList randomDiceValues(int diceCount) {
		BBArrayList diceValues = new BBArrayList();
		for(int i=0; i<diceCount; i++) {
			// The upper bound is exclusive with int Range, so each die gives 1 to 6.
			int diceValue = Random.Range(1,7);
			diceValues.Add(diceValue);
		}
		return diceValues;
	}
}
