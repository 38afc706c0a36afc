using UnityEngine;

/// <summary>
/// Difficulty check: the dice total plus the character's stat value is stored as the link item and
/// compared to a configured cutoff only to choose a sound.
/// </summary>
public class BBDifficultyLink : BBRollLink {
	
	public int diceResultsTotal;
	
	public string statID = "fitness";
	/*
	 * <skill>
	 * {link = "NEXT";gameID = "fitnessCheck";sectionID = 4;statID = "fitness";type = "skill";}
	 */
	
	public BBDifficultyLink(BBHashTable aRecord) : base(aRecord) {
		// Without a "statID" entry in the record the check keeps using the "fitness" stat.
		if(record["statID"] != null)
			statID = record["statID"] as string;
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.SKILL;
	}
	
	//
	// gets a custom string for each stat from
	// the configuration manager. Ex : "fitness roll intro" for fitness checks.
	// if one doesn't exist reutns to the global difficulty roll intro string.
	override public string multipartRollPopupIntroContent() {
		// A per-stat key such as "fitness roll intro" wins, and a null or empty value falls back
		// to the shared difficulty text.
		string key = statID + " roll intro";
		string introText = BBConfigManager.instance.stringForKey(key);
		if(introText == null || introText == string.Empty)
			introText = BBConfigManager.instance.stringForKey("difficulty roll intro");
		return introText;
	}
	
	override public string multipartRollPopupIntroOKButton() {
		string key = statID + " roll ok";
		string introText = BBConfigManager.instance.stringForKey(key);
		if(introText == null || introText == string.Empty)
			introText = BBConfigManager.instance.stringForKey("difficulty roll ok");
		return introText;
	}
	
	/*
	 * Actions done once dice roll is finished
	 */
	override public void rollDidCompleteWithTotal(int resultsTotal) {
		// Kept so the popup content and the final sound can rebuild the same total after the roll.
		diceResultsTotal = resultsTotal;
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(statID);
		// The link item's quantity is stat plus roll, e.g. a stat of 5 and a roll of 7 store 12.
		// This throws if the character has no item for statID.
		pickupLinkItem(item.quantity + resultsTotal);
	}
	
	/*
	 * builds the final message from the roll, the character's stat value and their total
	 */
	override public string simpleRollPopupContent() {
		
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(statID);
		string key = statID + " roll final";
		
		string message = BBConfigManager.instance.stringForKey(key);
		if(message == null || message == string.Empty)
			message = BBConfigManager.instance.stringForKey("difficulty roll final");
		
		// With a stat of 5 and a roll of 7, <insert> becomes 7, <insert2> becomes 5 and <insert3>
		// becomes 12.
		int total = item.quantity + diceResultsTotal;
		string statValue = string.Empty + item.quantity;
		string rollValue = string.Empty + diceResultsTotal;
		string totalValue = string.Empty + total;
		
		return message.Replace("<insert>",rollValue).
			Replace("<insert2>",statValue).
				Replace("<insert3>",totalValue);
	}
	
	override public string simpleRollPopupOkButton() {
		string key = statID + " roll ok";
		string okButton = BBConfigManager.instance.stringForKey(key);
		if(okButton == null || okButton == string.Empty)
			okButton = BBConfigManager.instance.stringForKey("difficulty roll ok");
		return okButton;
	}
	
	override public string finalSoundName() {
		// get total roll
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(statID);
		int total = item.quantity + diceResultsTotal;
		
		// compare to config value
		int passV = BBConfigManager.instance.intForKey("difficultyCheckPassCutoff");
		// A cutoff of 0, which is also what an unset key gives, turns the final sound off
		// entirely.
		if(passV == 0)
			return null;
		// get sound key
		string soundKey = statID + " roll fail sound";
		// Reaching the cutoff exactly counts as a pass.
		if(total >= passV)
			soundKey = statID + " roll pass sound";
		
		// A missing sound key means no sound, and an entry from the list is picked at random
		// otherwise.
		if(BBConfigManager.instance.stringForKey(soundKey) == null)
			return null;
		string[] soundLists = BBConfigManager.instance.stringArrayForKey(soundKey);
		int rand = Random.Range(0, soundLists.Length);
		return soundLists[rand];
	}
}
