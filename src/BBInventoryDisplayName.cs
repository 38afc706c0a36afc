/*
 * Labels one inventory item with its name followed by the delimiter; an item named "Gold" shows
 * "Gold:".
 */
using UnityEngine;

public class BBInventoryDisplayName : BBInventoryItemQuantity 
{
	public string delimiter = ":";
	
	public override void updateDisplay()
	{
		BBInventoryItem item = BBGameController.instance.character.inventoryItem(itemID);
		setLabelContent(item.name + delimiter);
	}
}
