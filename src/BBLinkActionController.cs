using UnityEngine;

/// <summary>
/// Sits beside BBMasterLayout and answers the delegateAction each non-plain link button sends: dice
/// links roll through the DiceThrower, popup links run their popup and combat links go to the combat
/// panel. Every path ends in BBMasterLayout.rollDidComplete, which saves and refreshes the links.
/// </summary>
public class BBLinkActionController : MonoBehaviour {
	
	private BBMasterLayout masterLayout;
	private BBDiceThrower diceThrower;
	private BBRollLink rollLink;
	
	void Start() {
		masterLayout = GetComponent<BBMasterLayout>();
	}
	
	public void startRoll(BBRollLink link) {
		rollLink = link;
		// Simple rolls throw at once, the others first show an intro popup whose button throws.
		if(link.isSimpleRoll())
			rollDice();
		else
			showPopup(link.multipartRollPopupIntroContent(), link.multipartRollPopupIntroOKButton(), "rollDice");
	}
	
	public void startLuckRoll(BBLuckRollLink link) {
		startRoll(link);
	}
	
	public void startSkillRoll(BBSkillLink link) {
		startRoll(link);
	}
	
	public void startDifficultyCheck(BBDifficultyLink link) {
		startRoll(link);
	}
	
	public void startStatRoll(BBStatRollLink link) {
		startRoll(link);
	}
	
	public void startModRoll(BBModRollLink link) {
		startRoll(link);
	}
	
	public void rollDice() {
		diceThrower = GameObject.Find("DiceThrower").GetComponent<BBDiceThrower>();
		diceThrower.reset();
		diceThrower.rollDelegate = gameObject;
		diceThrower.delegateMessage = "diceDidFinishWithValues";
		BBNotificationServer.instance.postNotification("BBPlayRoll");
		// Quick dice wait until an intro popup has closed, so the result popup is not closed with it.
		if(PlayerPrefs.GetInt("BBQuickdiceOn", 0) == 1)
			Invoke("doQuickRoll", 0.55f);
		else
			rollLink.rollWithDiceThrower(diceThrower);
	}
	
	public void doQuickRoll() {
		rollLink.quickRoll(diceThrower);
	}
	
	public void diceDidFinishWithValues(BBArrayList results) {
		int total = 0;
		foreach(int value in results)
			total += value;
		BBAchievementController.instance.diceDidRollWithResults(results);
		rollLink.rollDidCompleteWithTotal(total);
		
		string sound = rollLink.finalSoundName();
		GameObject soundPlayer = GameObject.Find("SoundFX");
		if(sound != null && soundPlayer != null)
			soundPlayer.SendMessage("playSoundWithName", sound, SendMessageOptions.DontRequireReceiver);
		
		showPopup(rollLink.simpleRollPopupContent(), rollLink.simpleRollPopupOkButton(), "rollPopupDidClose");
	}
	
	public void rollPopupDidClose() {
		diceThrower.reset();
		BBNotificationServer.instance.postNotification("BBEnableNavButtons");
		masterLayout.rollDidComplete();
	}
	
	public void startItemLink(BBItemLink link) {
		startPopupLink(link);
	}
	
	public void startTrade(BBTradeLink link) {
		startPopupLink(link);
	}
	
	public void startInputLink(BBInputLink link) {
		startPopupLink(link);
	}
	
	public void startRiddleLink(BBRiddleLink link) {
		startPopupLink(link);
	}
	
	public void startPopupLink(BBPopupLink link) {
		link.popupDelegate = gameObject;
		link.doPopup();
	}
	
	/// <summary>
	/// Sent by BBPopupLink.finishPopup once a popup link has done its work.
	/// </summary>
	public void popupRollDidComplete() {
		masterLayout.rollDidComplete();
	}
	
	public void startCombatRoll(BBCombatLink link) {
		GWCombatController combatController = FindObjectOfType(typeof(GWCombatController)) as GWCombatController;
		combatController.startCombat(link);
	}
	
	/// <summary>
	/// A link made from a record's linkClass runs the path of its kind.
	/// </summary>
	public void startSpecialLink(BBStoryLink link) {
		if(link is BBCombatLink)
			startCombatRoll(link as BBCombatLink);
		else if(link is BBRollLink)
			startRoll(link as BBRollLink);
		else if(link is BBPopupLink)
			startPopupLink(link as BBPopupLink);
	}
	
	private void showPopup(string contents, string buttonLabel, string action) {
		GWPopupPanel.sharedPopupPanel.setPopupContents(contents);
		GWPopupPanel.sharedPopupPanel.buttonCount = 1;
		GWPopupPanel.sharedPopupPanel.setButtonLabel(0, buttonLabel);
		GWPopupPanel.sharedPopupPanel.setButtonAction(0, action, gameObject);
		GWPopupPanel.sharedPopupPanel.showPopup();
	}
}
