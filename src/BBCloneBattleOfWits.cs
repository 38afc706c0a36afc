/*
 * Runs a clone battle of wits. startCombat resets the three spinning pickers, reads the player's
 * wits and the enemy's stat, and pops up the panel. Each tap goes to didPickNumber, which keeps
 * the highest pick and calls updateOutcome. updateOutcome then runs checkWin and checkLose. The
 * battle is won as soon as the best pick plus skill exceeds the enemy skill, and lost after three
 * picks if it never does, since a tie counts as a loss.
 */
using UnityEngine;

public class BBCloneBattleOfWits : MonoBehaviour {

	public BBCloneRandomNumberAction random1;
	public BBCloneRandomNumberAction random2;
	public BBCloneRandomNumberAction random3;
	public UILabel note1;
	public UILabel note2;
	public UILabel note3;
	public UILabel lastTappedNote;
	public BBPopupPanelAction popupper;
	public UILabel enemyNameLabel;
	public UILabel enemySkillLabel;
	public UILabel playerSkillLabel;
	public UILabel outcomeLabel;
	public UILabel winLoseLabel;
	public GameObject winLoseButton;
	
	

	private BBCharacter character;
	private BBCombatLink storyLink;
	private BBHashTable enemyRecord;
	private string enemyID;
	private string outcomeTemplate;
	private int largestPick; 
	private int pickCount;
	private int enemySkill;
	private int playerSkill;

	public string playerSkillKey = "Wits";
	public string enemySkillKey = "defendValue";


	public void startCombat(BBCombatLink theLink){
		
		random1.reset();
		random1.startSpinning();
		
		random2.reset();
		random2.startSpinning();
		
		random3.reset();
		random3.startSpinning();
		
		note1.text = string.Empty;
		note2.text = string.Empty;
		note3.text = string.Empty;
		lastTappedNote = null;

		storyLink = theLink;
		winLoseButton.SetActive(false);
		
		
		//reset for combat
		largestPick = 0;
		pickCount = 0;
		
		//get player stat
		string theStatKey = playerSkillKey;
		character = BBGameController.instance.character;
		BBInventoryItem selectedItem = character.inventoryItem(theStatKey);
		
		if(selectedItem == null){
			//couldn't find
			Debug.Log("CANNOT FIND GAMEID: " +theStatKey);
		}
		
		playerSkill = 0;
		
		int tempWits = BBConfigManager.instance.intForKey("temporary_Wits");
		
		// A missing stat item counts as zero, leaving only the temporary bonus. For example,
		// quantity 7 with bonus 0 and the half-wits flag on gives 7 / 2 = 3 by integer division.
		playerSkill =  (selectedItem == null ? 0 : selectedItem.quantity) + tempWits;
		
		if(BBConfigManager.instance.boolForKey("clone combat half wits")){
			playerSkill = playerSkill / 2;
		}
		
		
		outcomeTemplate = BBConfigManager.instance.stringForKey("battle outcome template");
		outcomeLabel.text = string.Empty;
		
		
		//get the enemy
		enemyID = storyLink.enemies[0] as string;
		// Only the first enemy of the link is fought. If its record is missing, the method returns
		// before the labels are filled and before the panel pops up.
		enemyRecord = BBGameController.instance.book.gameObjectWithID(enemyID);
		
		if(enemyRecord == null){
			Debug.Log("CANNOT FIND ENEMY! " + enemyID);
			return;
		}

		enemyNameLabel.text = enemyRecord["name"] as string;
		
		//get the enemy skill stat
		enemySkill = BBSystemHelper.intFromHashObject(enemyRecord[enemySkillKey]);
		
		enemySkillLabel.text = string.Empty + enemySkill;
		playerSkillLabel.text = string.Empty + playerSkill;

		popupper.popup();
		updateOutcome();
		
	}

	public void updateOutcome(){
		
		if(pickCount == 0){
			outcomeLabel.text = string.Empty;
			return;
		}
		
		string comparator = "<";

		// The equality test comes last and overrides '>'. <highRoll> shows largestPick, which
		// already includes the roll bonus.
		if(largestPick + playerSkill > enemySkill){
			comparator = ">";
		}
		
		if(largestPick + playerSkill == enemySkill){
			comparator = "=";
		}
		
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", string.Empty + largestPick).Replace("<comparison>", comparator);
		
		checkWin();
		checkLose();
		
	}
	
	public void didPickNumber(BBCloneRandomNumberAction pickObject){
		
		// Picks after the third, or once the battle is decided, are ignored, so pickCount never
		// goes past 3.
		if(pickCount > 2 || winLoseButton.activeSelf){
			return;
		}
		
		pickCount++;
		
		int rollBonus = BBConfigManager.instance.intForKey("clone combat roll bonus");
		
		// The config roll bonus is added before any comparison. With bonus 1 a chosen 5 counts as
		// 6, and with skill 4 against enemy 9 that gives 10 > 9, which wins at once.
		int value = pickObject.chosenValue + rollBonus;

		if(value > largestPick){
			largestPick = value;
		}

		updateOutcome();
		
		if(pickObject == random1){
			lastTappedNote = note1;
		}
		
		if(pickObject == random2){
			lastTappedNote = note2;
		}
		
		if(pickObject == random3){
			lastTappedNote = note3;
		}

		// The note judges this pick alone (value plus skill), not the running largest. A lower
		// later pick can therefore show the less-than note.
		string lastNote = BBConfigManager.instance.stringForKey("battle of wits lessthan note");
		if(value + playerSkill > enemySkill){
			lastNote = BBConfigManager.instance.stringForKey("battle of wits win note");
		}
		if(value + playerSkill == enemySkill){
			lastNote = BBConfigManager.instance.stringForKey("battle of wits equal note");
		}
		
		if(lastTappedNote != null) lastTappedNote.text = lastNote;
	
	}
	
	public void checkWin(){
		
		if(largestPick + playerSkill <= enemySkill){
			return;
		}
		
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits win");
		
		storyLink.pickupLinkItem("WIN");
		
	}
	
	public void checkLose(){
		
		// A loss is only decided after the third pick. checkWin runs first in updateOutcome, so a
		// winning total never reaches this point.
		if(pickCount <= 2){
			return;
		}
		
		if(largestPick + playerSkill > enemySkill){
			return;
		}
		
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
		
		storyLink.pickupLinkItem("LOSE");
		
	}
	
	public void closeDown(){
		popupper.unpop();

		// Needs an object tagged masterLayout carrying a BBMasterLayout, which is told the roll is
		// over before the crossfade is posted.
		BBMasterLayout master = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		master.rollDidComplete();
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
		BBGameController.instance.character.refreshStats();
	}
}
