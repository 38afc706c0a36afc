using UnityEngine;

/// <summary>
/// Skill check: the roll is compared with the character's stat and counts of passes and fails are
/// kept.
/// </summary>
public class BBSkillLink : BBRollLink {

	/*
	 * <skill>
	 * {link = "NEXT";gameID = "fitnessCheck";sectionID = 4;statID = "fitness";type = "skill";}
	 */

    public bool didPass;

    public int diceResultsTotal;
	
	public string statID = "fitness";
	
	
	public BBSkillLink(BBHashTable aRecord) : base(aRecord) {
		if(record["statID"] != null)
			statID = record["statID"] as string;
	}

	override public BBLinkType activeLinkType() {
		return BBLinkType.SKILL;
	}
	
	/*
	 * by default skill links do not use a popup window to get user input
	 */
	override public bool isSimpleRoll() {
		// A config flag can switch all skill rolls to the multipart popup.
		if(BBConfigManager.instance.boolForKey("skill rolls are multipart"))
			return false;
		return true;
	}
	
	/*
	 * if character passed roll, add one to the character's passed version of this roll
	 * if character failed roll, add one to the character's failed version of this roll
	 */
	override public void rollDidCompleteWithTotal(int resultsTotal) {
		diceResultsTotal = resultsTotal;
        // The link item is stored with quantity 1 no matter what the roll was, and that alone
        // blocks the link.
        pickupLinkItem(1);
		// get character's appropriate stat from charcter
		didPass = false;
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(statID);
		// The roll must be strictly under the stat to pass, so a stat of 8 passes on 7 and fails
		// on 8. This throws if the stat item is missing.
		if(diceResultsTotal < item.quantity) {
			// add score to this dude
			string itemID			 = gameID + "PASS";
			didPass = true;
			BBInventoryItem statItem = new BBInventoryItem(itemID, "roll", itemID, 1, 0);
			BBGameController.instance.character.pickupItem(statItem);
		}
		else {
			// add score to this dude
			string itemID			 = gameID + "FAIL";
			BBInventoryItem statItem = new BBInventoryItem(itemID, "roll", itemID, 1, 0);
			BBGameController.instance.character.pickupItem(statItem);
		}
	}
	
	//
	// gets a custom string for each stat from
	// the configuration manager. Ex : "fitness roll intro" for fitness checks.
	// if one doesn't exist reutns to the global skill roll intro string.
	override public string multipartRollPopupIntroContent() {
		string key = statID + " roll intro";
		string introText = BBConfigManager.instance.stringForKey(key);
		if(introText == null || introText == string.Empty)
			introText = BBConfigManager.instance.stringForKey("skill roll intro");
		return introText;
	}
	
	//
	// gets a custom string for each stat from
	// the configuration manager. Ex : "fitness roll ok" for fitness checks.
	// if one doesn't exist reutns to the global skill roll ok string.
	override public string multipartRollPopupIntroOKButton() {
		string key = statID + " roll ok";
		string introText = BBConfigManager.instance.stringForKey(key);
		if(introText == null || introText == string.Empty)
			introText = BBConfigManager.instance.stringForKey("skill roll ok");
		return introText;
	}
	
	//
	// if character passed roll, put the simpleRoll pass message on the popup
	// if character failed roll, put the simpleRoll fail message on the popup
	// this calls more ConfigManager items directly than the others because it does
	// two replaces on each message.
	override public string simpleRollPopupContent() {
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(statID);
        string key = statID + " roll pass";
        if (!didPass)
        {
            key = statID + " roll fail";
        }
		string message = BBConfigManager.instance.stringForKey(key);
		
		if(message == null || message == string.Empty) {
			// Falls back to "skill roll pass" or "skill roll fail". Every occurrence of statID in
			// the key is replaced.
			key = key.Replace(statID,"skill");
			message = BBConfigManager.instance.stringForKey(key);
		}
		
		string statValue = string.Empty + item.quantity;
		string rollValue = string.Empty + diceResultsTotal;
		
		return message.Replace("<statValue>",statValue).
			Replace("<rollValue>",rollValue);
	}
	
	override public string simpleRollPopupOkButton() {
		// No generic fallback exists here, so an unset key gives whatever the config returns for a
		// missing key.
		if(!didPass)
			return BBConfigManager.instance.stringForKey(statID + " roll fail finish");
		else
			return BBConfigManager.instance.stringForKey(statID + " roll pass finish");
	}
	
	override public string finalSoundName() {
		// get sound key
		string soundKey = statID + " roll pass sound";
		if(!didPass)
			soundKey = statID + " roll fail sound";
		
		// The per-stat sound key must exist, and one entry is picked at random.
		if(BBConfigManager.instance.stringForKey(soundKey) == null)
			return null;
		string[] soundLists = BBConfigManager.instance.stringArrayForKey(soundKey);
		int rand = Random.Range(0, soundLists.Length);
		return soundLists[rand];
	}
}
