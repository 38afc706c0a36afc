using UnityEngine;

public class BBInventoryDisplayName : BBInventoryItemQuantity 
{
	public string delimiter = ":";
	
	public override void updateDisplay()
	{
		BBInventoryItem name = BBGameController.instance.character.inventoryItem(itemID);
		// Throws if the character does not have the item.
		setLabelContent(name.name + delimiter);
	}
}
