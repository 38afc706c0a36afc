using UnityEngine;

/// <summary>
/// Throws dice for the scene: each die's face shows on one of diceLabels, and once the dice settle
/// the faces go to rollDelegate as delegateMessage with a BBArrayList of ints.
/// </summary>
public class BBDiceThrower : MonoBehaviour {
	
	public GameObject rollDelegate;
	public string delegateMessage;
	
	public UILabel[] diceLabels;
	public float settleTime = 1f;
	
	public int diceTexture;
	
	private BBArrayList faces = new BBArrayList();
	
	public void throwDice(int diceCount) {
		reset();
		faces = BBRollLink.randomDiceValues(diceCount);
		// Dice beyond the number of labels are rolled but not shown.
		for(int i = 0; i < faces.Count && i < diceLabels.Length; i++) {
			diceLabels[i].text = string.Empty + faces[i];
			diceLabels[i].gameObject.SetActive(true);
		}
		Invoke("diceDidSettle", settleTime);
	}
	
	void diceDidSettle() {
		rollDelegate.SendMessage(delegateMessage, faces, SendMessageOptions.DontRequireReceiver);
	}
	
	public void reset() {
		foreach(UILabel label in diceLabels)
			label.gameObject.SetActive(false);
	}
	
	public void setAllDiceTexture(int textureIndex) {
		diceTexture = textureIndex;
	}
	
	public void setAllDiceColor(Color color) {
		foreach(UILabel label in diceLabels)
			label.color = color;
	}
}
