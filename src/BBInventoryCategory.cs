/*
 * Shows the character's items from the configured categories as lines of text in one label, or
 * every item in pickup order when showHiddenItems is set. Start takes a label from a direct child
 * if none is assigned, refreshes after 0.2 s and subscribes to item-used notifications, and each
 * notification refreshes again after 0.1 s. When nothing is left to show, handleEmpty either
 * writes a configured "inventory no" text or deactivates the object.
 */
using UnityEngine;

public class BBInventoryCategory : MonoBehaviour
{
	public string[] categories;
	public bool showsWhenEmpty;
	public UILabel listLabel;
	
	public bool showHiddenItems = false;
	public bool showEquipped = true;
	
	void Start()
	{
		if (listLabel == null) {
			listLabel = labelInHierarchy(transform);
		}
		Invoke("updateDisplay", 0.2f);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}
	
	public void BBItemWasUsedNotification()
	{
		Invoke("updateDisplay", 0.1f);	
	}

	public UILabel labelInHierarchy(Transform parentTransform) 
	{
		UILabel l;
		
		// Only direct children are searched, and the first UILabel in child order wins.
		// Grandchildren are not checked, and null is returned when no child has one.
		foreach (Transform t in parentTransform) {
			l = t.gameObject.GetComponent<UILabel>();
			if (l != null) {
				return l;
			}
		}
		
		return null;
	}
	
	public virtual void updateDisplay()
	{
		BBArrayList filteredList;
		if (showHiddenItems) {
			filteredList = BBInventorySorter.specialItems(BBGameController.instance.character);
		} else {
			filteredList = BBInventorySorter.filteredList(BBGameController.instance.character, categories);
		}
		
		if (filteredList.Count == 0) {
			handleEmpty();
			return;	
		}
		
		// Reactivates the object, since an earlier empty refresh may have hidden it through
		// handleEmpty.
		gameObject.SetActive(true);
		
		string content = string.Empty;
		
		bool isFirst = true;
		foreach (BBInventoryItem item in filteredList) {
			// Items with zero quantity and zero slots are skipped, but an empty item that still
			// has slots is listed (for example 0/3).
			if (item.quantity == 0 && item.slots == 0) {
				continue;	
			}
			if (!showEquipped && item.equipped) {
				continue;	
			}
			// Puts a newline between entries, so the text has no leading or trailing line break.
			if (!isFirst) {
				content += "\n";
			}
			if (isFirst) { isFirst = false; }
			
			if (showHiddenItems) {
				if (item.type == "playerName") {
					content += item.name;
				} else {
					content += item.gameID + " x" + item.quantity;
				}
			} else {
				content += item.inventoryDescription();
			}
		}
		
		// The list can be non-empty even when every entry was skipped above, so an empty text also
		// counts as empty.
		if (content.Length == 0) {
			handleEmpty();
			return;
		}
		
		setLabelContent(content);
	}
	
	public void setLabelContent(string content)
	{
		listLabel.text = content;
		listLabel.MarkAsChanged();
	}
	
	public void handleEmpty()
	{
		if (showsWhenEmpty) {
			// Only the first category forms the key, so categories needs at least one entry
			// whenever showsWhenEmpty is set.
			string key = "inventory no " + categories[0];
			string content = BBConfigManager.instance.stringForKey(key);
			setLabelContent(content);		
		} else {
			gameObject.SetActive(false);
		}
	}
}
