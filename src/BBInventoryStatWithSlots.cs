/*
 * Shows one item's quantity over its own slot count, such as "2/5". When the character lacks the
 * item, it logs the id and clears the label.
 */
using UnityEngine;

public class BBInventoryStatWithSlots : BBInventoryItemQuantity 
{
	public override void updateDisplay()
	{
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(itemID);
		if (item == null) {
			Debug.Log("CANNOT FIND " + itemID);
			setLabelContent(string.Empty);
			return;	
		}
		
		int value = item.quantity;
		int maxValue = item.slots;
		
		setLabelContent(string.Empty + value + "/" + maxValue);
	}
}
