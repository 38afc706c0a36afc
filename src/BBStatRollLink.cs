/*
 * Sets a character stat from a dice roll: the dice total, raised to at least diceCount, plus
 * baseValue becomes the quantity of the stat named by statID. rollDidCompleteWithTotal stores
 * totalRoll and newStatQuantity, which simpleRollPopupContent fills into the "stat roll final"
 * message, so the roll must complete first.
 */
using UnityEngine;

public class BBStatRollLink : BBRollLink {
	
	/*
	 * stat rolls take the roll result (at least the dice count) and add the base value.
	 * The result becomes the stat named by the stat ID.
	 */
	
	
	public int baseValue;
	
	public string statID;
	
	private int newStatQuantity;
	
	
	public BBStatRollLink(BBHashTable aRecord) : base(aRecord) {
		
		// The record may hold base as a double or as a string.
		if(record["base"] != null) {
			if(record["base"].GetType() == typeof(double)) {
				double baseValue = (double)record["base"];
				this.baseValue = (int)baseValue;
			}
			else {
				this.baseValue = int.Parse(record["base"] as string);
			}
				
		}
		
		if(record["statID"] != null)
			statID = record["statID"] as string;
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.STAT;
	}
	
	override public void rollDidCompleteWithTotal(int diceResultsTotal) {
		// Quantity 1 of gameID is picked up; BBRollLink.isActiveFor checks it to keep the roll
		// from repeating.
		pickupLinkItem(1);
		if(diceResultsTotal < diceCount)
			diceResultsTotal = diceCount;
	    totalRoll = diceResultsTotal;
		
		// Dice total 7 with baseValue 3 gives totalRoll 7 and a stat of 10.
		diceResultsTotal += baseValue;
		newStatQuantity = diceResultsTotal;
		BBGameController.instance.character.pickupItemWithID(statID, newStatQuantity, newStatQuantity);
	}
	
	override public string simpleRollPopupContent() {
		string message = BBConfigManager.instance.stringForKey("stat roll final");
		message = message.Replace("<insert>", string.Empty + totalRoll);
		message = message.Replace("<base>", string.Empty + baseValue);
		message = message.Replace("<total>", string.Empty + newStatQuantity);
		BBHashTable item = BBGameController.instance.book.gameObjectWithID(statID);
		// With no book entry for statID, any <name> tag stays in the message unreplaced.
		if(item == null) {
			Debug.Log("CANNOT FIND GAME ID: " + statID +", this could be bad");
		}
		else {
			string name = item["name"] as string;
			message = message.Replace("<name>", name);
		}
		return message;
	}
}
