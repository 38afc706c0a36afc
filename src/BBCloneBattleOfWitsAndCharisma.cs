/*
 * Runs a combined battle of wits and charisma. startCombat reads both player stats and both enemy
 * stats through stat keys held in config, shows them, and pops up the panel. Wits taps go to
 * didPickNumber and charisma taps to didPickCharismaNumber. Each keeps its own count, capped at
 * three, and its own highest pick, then calls updateOutcome, which redraws both outcome rows and
 * runs checkWin and checkLose. Winning needs both totals to exceed the enemy's, and losing follows
 * when a contest uses its three picks without exceeding.
 */
using UnityEngine;

public class BBCloneBattleOfWitsAndCharisma : MonoBehaviour {

	public BBPopupPanelAction popupper;
	public UILabel enemyNameLabel;
	public UILabel enemySkillLabel;
	public UILabel playerSkillLabel;
	public UILabel outcomeLabel;
	public UILabel outcomeNote;

	public UILabel charismaEnemyNameLabel;
	public UILabel charismaEnemySkillLabel;
	public UILabel charismaPlayerSkillLabel;
	public UILabel charismaOutcomeLabel;
	public UILabel charismaOutcomeNote;
	public UILabel winLoseLabel;
	public GameObject winLoseButton;

	//logic variables

	private BBCharacter character;
	private BBCombatLink storyLink;
	private BBHashTable enemyRecord;
	private string enemyID;
	private string outcomeTemplate;
	private int largestPick; 
	private int largestCharismaPick; 
	private int pickCount;
	private int charismaPickCount;
	private int enemySkill;
	private int playerSkill;
	private int enemyCharisma;
	private int playerCharisma;
	
	public void startCombat(BBCombatLink theLink){
		
		storyLink = theLink;
		winLoseButton.SetActive(false);
		
		//reset for combat
		largestPick = 0;
		pickCount = 0;
		largestCharismaPick = 0;
		charismaPickCount = 0;
		
		
		outcomeTemplate = BBConfigManager.instance.stringForKey("battle outcome template");
		// The '?' placeholder stays only if the enemy lookup fails. Otherwise updateOutcome at the
		// end blanks this label, because no wits pick has been made yet.
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", "?").Replace("<comparison>", string.Empty);
		
		//get stat keys
		string playerSkillKey = BBConfigManager.instance.stringForKey("battle of wits statID");
		string playerCharismaKey = BBConfigManager.instance.stringForKey("battle of charisma statID");
		
		character = BBGameController.instance.character;
		
		//get player's skill stat
		BBInventoryItem temp = character.inventoryItem(playerSkillKey);
		
		if(temp == null){
			Debug.Log("CANNOT FIND GAMEID: " +playerSkillKey);
		}
		
		int tempWits = BBConfigManager.instance.intForKey("temporary_Wits");
		// A missing item counts as zero. The temporary wits bonus and the half-wits flag apply to
		// wits only, never to charisma.
		playerSkill =  (temp == null ? 0 : temp.quantity) + tempWits;
		
		if(BBConfigManager.instance.boolForKey("clone combat half wits")){
			playerSkill = playerSkill / 2;
		}
		
		//get player's charisma stat
		BBInventoryItem tempCharisma = character.inventoryItem(playerCharismaKey);
		
		if(tempCharisma == null){
			Debug.Log("CANNOT FIND GAMEID: " +playerCharismaKey);
		}
		
		playerCharisma = tempCharisma == null ? 0 : tempCharisma.quantity;
		
		//get the enemy
		enemyID = storyLink.enemies[0] as string;
		enemyRecord = BBGameController.instance.book.gameObjectWithID(enemyID);
		
		if(enemyRecord == null){
			Debug.Log("CANNOT FIND ENEMY! " + enemyID);
			// Returning here leaves the panel hidden and enemySkill and enemyCharisma at their
			// earlier values.
			return;
		}
		
		//get the enemy's stat keys
		string enemyStatKey = BBConfigManager.instance.stringForKey("battle of wits enemy statKey");
		string enemyCharismaKey = BBConfigManager.instance.stringForKey("battle of charisma enemy statKey");
		
		enemyNameLabel.text = enemyRecord["name"] as string;
		
		//get the enemy skill stat
		enemySkill = BBSystemHelper.intFromHashObject(enemyRecord[enemyStatKey]);
		enemyCharisma = BBSystemHelper.intFromHashObject(enemyRecord[enemyCharismaKey]);
		
		enemySkillLabel.text = string.Empty + enemySkill;
		playerSkillLabel.text = string.Empty + playerSkill;
		
		charismaEnemySkillLabel.text = string.Empty + enemyCharisma;
		charismaPlayerSkillLabel.text = string.Empty + playerCharisma;
		
		popupper.popup();
		updateOutcome();
		
	}
	
	public void updateWitsOutcome(){
		
		if(pickCount == 0){
			// Before the first pick the note shows the config prompt instead of a comparison.
			outcomeNote.text = BBConfigManager.instance.stringForKey("battle three randoms");
			outcomeLabel.text = string.Empty;
			return;
		}
		
		string comparator = "<";
		string compareNote = BBConfigManager.instance.stringForKey("battle of wits lessthan note");
		
		if(largestPick + playerSkill > enemySkill){
			comparator = ">";
			compareNote = BBConfigManager.instance.stringForKey("battle of wits win note");
		}
		
		// Equality is checked last so it overrides. For example, with skill 3 against enemy 8, a
		// best pick of 4 gives 7 '<', 5 gives 8 '=', and 6 gives 9 '>'.
		if(largestPick + playerSkill == enemySkill){
			comparator = "=";
			compareNote = BBConfigManager.instance.stringForKey("battle of wits equal note");
		}
		
		outcomeNote.text = compareNote;
		outcomeLabel.text = outcomeTemplate.Replace("<highRoll>", string.Empty + largestPick).Replace("<comparison>", comparator);
		
	}
	
	public void updateCharismaOutcome(){
		
		if(charismaPickCount == 0){
			charismaOutcomeNote.text = BBConfigManager.instance.stringForKey("battle three randoms");
			charismaOutcomeLabel.text = string.Empty;
			return;
		}
		
		string comparator = "<";
		// Charisma reuses the wits note texts and the same outcome template.
		string compareNote = BBConfigManager.instance.stringForKey("battle of wits lessthan note");

		if(largestCharismaPick + playerCharisma > enemyCharisma){
			comparator = ">";
			compareNote = BBConfigManager.instance.stringForKey("battle of wits win note");
		}
		
		if(largestCharismaPick + playerCharisma == enemyCharisma){
			comparator = "=";
			compareNote = BBConfigManager.instance.stringForKey("battle of wits equal note");
		}

		charismaOutcomeNote.text = compareNote;
		charismaOutcomeLabel.text = outcomeTemplate.Replace("<highRoll>", string.Empty + largestCharismaPick).Replace("<comparison>", comparator);

	}
	
	public void updateOutcome(){
		
		updateWitsOutcome();
		updateCharismaOutcome();
		
		checkWin();
		checkLose();
		
	}
	
	public void didPickNumber(BBCloneRandomNumberAction pickObject){
		
		if(pickCount > 2 || winLoseButton.activeSelf){
			return;
		}
		
		pickCount++;
		
		// Uses the raw chosenValue with no roll bonus. An active winLoseButton blocks picks in
		// both contests.
		if(pickObject.chosenValue > largestPick){
			largestPick = pickObject.chosenValue;
		}
		
		updateOutcome();
		
	}
	
	public void didPickCharismaNumber(BBCloneRandomNumberAction pickObject){
		
		if(charismaPickCount > 2 || winLoseButton.activeSelf){
			return;
		}
		
		charismaPickCount++;
		
		if(pickObject.chosenValue > largestCharismaPick){
			largestCharismaPick = pickObject.chosenValue;
		}
		
		updateOutcome();
		
	}

	
	public void checkWin(){
		
		// Both contests must be strictly exceeded. For example, wits at 9 > 8 with charisma at 5 =
		// 5 is not yet a win, so the battle stays open while charisma picks remain.
		if(largestPick + playerSkill <= enemySkill){
			return;
		}
		
		if(largestCharismaPick + playerCharisma <= enemyCharisma){
			return;
		}
		
		winLoseButton.SetActive(true);
		winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits win");
		
		storyLink.pickupLinkItem("WIN");
		
	}
	
	public void checkLose(){
		
		// No loss is decided until the wits contest has used three picks. Only after that is the
		// charisma contest considered, and then only once it too has three picks.
		if(pickCount <= 2){
			return;
		}
		
		if(pickCount > 2 && largestPick + playerSkill <= enemySkill){
			
			winLoseButton.SetActive(true);
			winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
			
			storyLink.pickupLinkItem("LOSE");
			return;
		}
		
		if(charismaPickCount <= 2){
			return;
		}
		
		// A tie loses here too. Each branch returns after awarding LOSE, so the item is given once
		// per call.
		if(charismaPickCount > 2 && largestCharismaPick + playerCharisma <= enemyCharisma){
			winLoseButton.SetActive(true);
			winLoseLabel.text = BBConfigManager.instance.stringForKey("battle of wits lose");
			
			storyLink.pickupLinkItem("LOSE");
			return;
		}
	}
	
	public void closeDown(){
		popupper.unpop();
		
		// Needs an object tagged masterLayout carrying a BBMasterLayout. rollDidComplete is called
		// before the crossfade notification is posted.
		BBMasterLayout master = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		master.rollDidComplete();
		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
	}
	
}
