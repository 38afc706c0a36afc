/*
 * Shows a riddle in the shared popup panel, reads the typed guess and records the result on the
 * current character as inventory items. doPopup hides the page buttons and calls showGuess; the
 * panel's button press comes back through performPopupButtonAction, which passes the input text to
 * guessRiddle. guessCount persists across presses, so it decides both when hints appear and how
 * many tries remain. A wrong guess with tries left asks again after a delay; otherwise the outcome
 * items are picked up and finishPopup hands control back.
 */
using UnityEngine;


public class BBRiddleLink : BBPopupLink {
	
	public int currentGuess;
	public int maxGuesses;
	public int hintGuessCount;
	public int hint2GuessCount;
	
	public string riddleQuestion;
	public string riddleAnswers;
	
	public string hint;
	public string hint2;
	
	private int guessCount;
	
	public BBRiddleLink(BBHashTable aRecord) : base(aRecord) {
		// With these defaults a riddle allows one guess, and the hint thresholds of 1000 keep both
		// hints hidden unless the record sets lower counts.
		maxGuesses = 1;
		hintGuessCount = 1000;
		hint2GuessCount = 1000;
		
		if(record["maxGuesses"] != null)
			maxGuesses = BBSystemHelper.intFromHashObject(record["maxGuesses"]);
		if(record["HintGuess#"] != null)
			hintGuessCount = BBSystemHelper.intFromHashObject(record["HintGuess#"]);
		if(record["Hint2Guess#"] != null)
			hint2GuessCount = BBSystemHelper.intFromHashObject(record["Hint2Guess#"]);
		
		if(record["riddleQuestion"] != null)
			riddleQuestion = record["riddleQuestion"] as string;
		if(record["riddleAnswers"] != null)
			riddleAnswers = record["riddleAnswers"] as string;
		
		if(record["Hint"] != null)
			hint = record["Hint"] as string;
		if(record["Hint2"] != null)
			hint2 = record["Hint2"] as string;
		
		// Answers are lowercased once here so that guessRiddle, which lowercases only the input,
		// compares without regard to case.
		riddleAnswers = riddleAnswers.ToLower();
	}
	
	override public BBLinkType activeLinkType() {
		return BBLinkType.RIDDLE;
	}
	
	override public void doPopup() {
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		showGuess();
	}
	
	override public void performPopupButtonAction(int actionIndex) {
		Debug.Log("guessRiddle");
		guessRiddle(GWPopupPanel.sharedPopupPanel.inputString());
	}
	
	private void showGuess() {
		string message = riddleQuestion;
		string hintMsg = BBConfigManager.instance.stringForKey("riddle hint");
		// guessCount + 1 is the number of the guess about to be made: with HintGuess# 2, the first
		// showing has 0 + 1 < 2 and no hint, and after one wrong guess 1 + 1 = 2 shows it. Hint2
		// rebuilds the message from riddleQuestion, so it replaces the first hint rather than
		// adding to it.
		if (hintGuessCount > 0 )
		{
			if (guessCount + 1 >= hintGuessCount)
			    {
				hintMsg = hintMsg.Replace("<insert>", hint);
				message = riddleQuestion + "\n" + hintMsg;
			}
			if (guessCount + 1 >= hint2GuessCount)
			    {
				hintMsg = BBConfigManager.instance.stringForKey("riddle hint").Replace("<insert>", hint2);
				message = riddleQuestion + "\n" + hintMsg;
			}
		}
		GWPopupPanel.sharedPopupPanel.setPopupContents(message);
		GWPopupPanel.sharedPopupPanel.buttonCount = 1;
		GWPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("riddle guess"));
		GWPopupPanel.sharedPopupPanel.setInputLabel("type your guess here");
		GWPopupPanel.sharedPopupPanel.setButtonAction(0,"guessRiddle", this);
		GWPopupPanel.sharedPopupPanel.showPopup();
	}
	
	/*
	 * riddleAnswers may list several answers separated by commas. A right answer, or a wrong one
	 * once maxGuesses is used up, picks up gameID with gameID+"PASS" or gameID+"FAIL".
	 */
	private void guessRiddle(string inputString) {
		guessCount++;
		bool didPass = false;
		// Both sides are trimmed, so an input of " Echo " matches a listed answer "echo".
		foreach(string answer in riddleAnswers.Split(','))
			if(answer.Trim() == inputString.Trim().ToLower())
				didPass = true;
		// With maxGuesses 3, wrong first and second guesses re-ask and a wrong third guess fails.
		if(!didPass && guessCount < maxGuesses) {
			// Asked again once the popup has closed from this press, with any hint now due.
			BBAnimationHelper.playAfterDelay(BBAnimationHelper.instance, 0.55f, showGuess);
			return;
		}
		string itemID = gameID + (didPass ? "PASS" : "FAIL");
		// The plain gameID item is picked up on pass and fail alike; BBPopupLink.isActiveFor
		// checks it with carryingItem to deactivate this link.
		BBGameController.instance.character.pickupItem(new BBInventoryItem(gameID, "roll", gameID, 1, 0));
		BBGameController.instance.character.pickupItem(new BBInventoryItem(itemID, "roll", itemID, 1, 0));
		finishPopup();
	}
}
