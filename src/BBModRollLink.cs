using UnityEngine;

/// <summary>
/// Adds a scaled roll to an existing stat, keeping the result from going below zero.
/// </summary>
public class BBModRollLink : BBRollLink {
	
	/*
	 * mod rolls take the roll result (at least the dice count), add the base value and multiply
	 * by the multiplier.  That amount is added to the stat named by the mod ID, and the stat
	 * never drops below zero.  If the character doesn't have the stat yet, it is created with
	 * that amount.
	 */
	
	
	public int baseValue;
	
	public string modID;
	
	public int multiplier;
	
	private int oldStatQuantity;
	private int newStatQuantity;
	
	public BBModRollLink(BBHashTable aRecord) : base(aRecord) {
		if(record["multiplier"] != null)
			multiplier = BBSystemHelper.intFromHashObject(record["multiplier"]);
		if(record["base"] != null)
			baseValue = BBSystemHelper.intFromHashObject(record["base"]);
		if(record["modID"] != null)
			modID = record["modID"] as string;
	}
	
	override public void rollDidCompleteWithTotal(int diceResultsTotal) {
        // Only checks that the key exists, then plays the sound by its key name rather than by the
        // looked-up value.
        string soundKey = BBConfigManager.instance.stringForKey("mod roll sound");
        if (soundKey != null)
            {
            GameObject soundFX = GameObject.Find("SoundFX");
            if (soundFX != null)
            {
                soundFX.SendMessage("playSoundWithKey", "mod roll sound", SendMessageOptions.DontRequireReceiver);
            }
        }
        // The link item keeps the raw dice total, stored before the floor, base and multiplier are
        // applied.
        pickupLinkItem(diceResultsTotal);
		// The total is raised to at least one per die. With 2 dice, base 1 and multiplier -2, a
		// raw roll of 7 gives a change of (7+1)*-2 = -16.
		if(diceResultsTotal < diceCount)
			diceResultsTotal = diceCount;
		
		diceResultsTotal += baseValue;
		diceResultsTotal *= multiplier;
		// Holds the size of the change only, so a loss of 16 shows as 16.
		totalRoll = Mathf.Abs(diceResultsTotal);
		
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(modID);
		if(item == null) {
			// A newly created stat takes the change, floored at zero as well.
			if(diceResultsTotal < 0)
				diceResultsTotal = 0;
			BBGameController.instance.character.pickupItemWithID(modID, diceResultsTotal, 0);
			return;
		}
		oldStatQuantity = item.quantity;
		newStatQuantity = oldStatQuantity + diceResultsTotal;
		// An existing stat is floored at zero, e.g. 10 - 16 becomes 0.
		if(newStatQuantity < 0)
			newStatQuantity = 0;
		
		item.resetQuantity(newStatQuantity);
	}

	override public string simpleRollPopupContent() {
		string message = BBConfigManager.instance.stringForKey("roll final");
		message = message.Replace("<insert>", string.Empty + totalRoll);
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(modID);
		// Shows the stat after the change has been applied.
		message = message.Replace("<quantity>", string.Empty + item.quantity);
		return message;
	}
	
	override public string simpleRollPopupOkButton() {
		return BBConfigManager.instance.stringForKey("roll finish");
	}
}
