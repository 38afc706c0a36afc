/*
 * Runs a three-pick tarot round. startCombat resets and spins three BBCloneRandomNumberAction
 * spinners, and each pick reported to didPickNumber is stored. Once three values are held,
 * updateOutcome scores them: a pick of 0 or 2 adds one and any other value subtracts one. A
 * positive total reports "WIN" to the story link and a negative one reports "LOSE", and either
 * result shows the result button. closeDown tells the master layout the roll is complete and
 * refreshes the character's stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GWEmperorsTarot : MonoBehaviour {
	public BBCloneRandomNumberAction random1;
	public BBCloneRandomNumberAction random2;
    public BBCloneRandomNumberAction random3;
    public UILabel winLoseLabel;
	public GameObject winLoseButton;
	
    BBCharacter character;
	BBCombatLink storyLink;
    BBHashTable enemyRecord;

	List<int> _pickedNumbers;


	
	// ******** INIT
	public void startCombat(BBCombatLink theLink) {
		random1.reset();
		random1.startSpinning();
		random2.reset();
		random2.startSpinning();
        random3.reset();
        random3.startSpinning();

		storyLink = theLink;
		winLoseButton.SetActive(false);

        // The list must exist before updateOutcome below reads its Count. It is empty here, so
        // that call returns at once.
        _pickedNumbers = new List<int>();

        character = BBGameController.instance.character;

        updateOutcome();

		BBNotificationServer.instance.postNotification("BBSlidePanelIn", gameObject);
	}

	public void updateOutcome() {
        if (_pickedNumbers.Count < 3) {
            return;
		}

        checkWin();

		checkLose();
	}


	public void didPickNumber(BBCloneRandomNumberAction pickObject) {
        Debug.Log("PICKED:" + pickObject.chosenValue);

        // if we've already picked, ignore
        if (_pickedNumbers.Count > 2) {
            return;
        }

		_pickedNumbers.Add(pickObject.chosenValue);

        updateOutcome();
	}


	public void checkWin() {
        if (_pickedNumbers.Count < 3) {
            return;
        }

		// Example: picks 0, 2, 5 give +1 +1 -1 = 1, which is a win. With exactly three picks the
		// total is always odd (±1 or ±3), so it is never 0, and exactly one of checkWin and
		// checkLose acts.
		int winTotal = 0;
		for (int i = 0; i < _pickedNumbers.Count; i++) {
			if (_pickedNumbers[i] == 0 || _pickedNumbers[i] == 2) {
				winTotal++;
			} else {
                winTotal--;
			}
		}

		if (winTotal <= 0) {
			return;
		}

        Debug.Log("WIN TOTAL: " + winTotal);

        winLoseButton.SetActive(true);
        winLoseLabel.text = "FATE DETERMINED!";

		storyLink.pickupLinkItem("WIN");
	}

    public void checkLose() {
		if (_pickedNumbers.Count < 3) {
			return;
		}

		// This repeats checkWin's tally but exits on a non-negative total. Example: picks 1, 3, 2
		// give -1 -1 +1 = -1, which reports LOSE.
		int winTotal = 0;
		for (int i = 0; i < _pickedNumbers.Count; i++) {
			if (_pickedNumbers[i] == 0 || _pickedNumbers[i] == 2) {
				winTotal++;
			} else {
				winTotal--;
			}
		}

		if (winTotal >= 0) {
			return;
		}

        Debug.Log("LOSE TOTAL: " + winTotal);

        winLoseButton.SetActive(true);
        winLoseLabel.text = "DESTINY DECIDED!";

        storyLink.pickupLinkItem("LOSE");
	}

	
	// ******** EXIT SEQUENCE
	public void closeDown() {
		BBMasterLayout ml = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
		ml.rollDidComplete();

		BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");

    	BBGameController.instance.character.refreshStats();
	}	
}
