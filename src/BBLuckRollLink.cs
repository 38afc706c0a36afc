using UnityEngine;

/// <summary>
/// Luck test: lucky when the roll is at most the luck stat (item gameID+"PASS"), otherwise
/// gameID+"FAIL". Texts and sounds come from the skill keys with statID "luck" ("luck roll pass" ...).
/// </summary>
public class BBLuckRollLink : BBSkillLink {

	public BBLuckRollLink(BBHashTable aRecord) : base(aRecord) {
		if(record["statID"] == null)
			statID = "luck";
	}

	override public void rollDidCompleteWithTotal(int resultsTotal) {
		diceResultsTotal = resultsTotal;
		pickupLinkItem(1);
		didPass = diceResultsTotal <= BBGameController.instance.character.inventoryItem(statID).quantity;
		string itemID = gameID + (didPass ? "PASS" : "FAIL");
		BBGameController.instance.character.pickupItem(new BBInventoryItem(itemID, "roll", itemID, 1, 0));
	}
}
