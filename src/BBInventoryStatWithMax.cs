/*
 * Shows one item's quantity over the quantity of the item named by maxGameID. For example, 12 and
 * 20 read "12/20".
 */
using UnityEngine;

public class BBInventoryStatWithMax : BBInventoryItemQuantity 
{
	public string maxGameID;

	public override void updateDisplay()
	{
		int value = BBGameController.instance.character.inventoryItemQuantity(itemID);
		int maxValue = BBGameController.instance.character.inventoryItemQuantity(maxGameID);
		setLabelContent(string.Empty + value + "/" + maxValue);
	}
}
