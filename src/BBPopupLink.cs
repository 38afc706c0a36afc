using UnityEngine;

/// <summary>
/// Base class for links that run a popup, and it is blocked once the character carries gameID.
/// </summary>
public class BBPopupLink : BBStoryLink {
	
	public GameObject popupDelegate;
	
	public string gameID;
	/*
	 * This is a class that should never be directly instantiated because it has
	 * no implementation for doPopup and isActive for that could easily throw
	 * NFReferences
	 */
	
	public BBPopupLink(BBHashTable aRecord) : base(aRecord) {
		if(record["gameID"] != null)
			gameID = record["gameID"] as string;
	}

	virtual public void doPopup() {
		//should be implemented by anyone sub classing
	}
	
	virtual public void performPopupButtonAction(int actionIndex) {
		//this is for storing in the popupping links what happens when button X was pressed
	}
	
	override public bool isActiveFor(BBCharacter character) {
		if(character.carryingItem(gameID))
			return false;
		return true;
	}
	
	public void finishPopup() {
		// Throws if popupDelegate was never assigned, so the caller has to set it before the popup
		// is shown.
		popupDelegate.SendMessage("popupRollDidComplete", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Returns null when the book has no entry for gameID, so the caller must check before using
	/// the result.
	/// </summary>
	protected BBInventoryItem itemWithID(string gameID, int quantity) {
		BBHashTable item = BBGameController.instance.book.gameObjectWithID(gameID);
		if(item == null) {
			Debug.Log("CANNOT FIND GAME ID: " + gameID +", creating AdHoc Item");
			return null;
		}
		
		string type = item["type"] as string;
		string name = item["name"] as string;
		return new BBInventoryItem(gameID, type, name, quantity, 0);
	}
}
