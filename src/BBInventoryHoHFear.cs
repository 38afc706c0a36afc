/*
 * Shows Fear over Fear plus Fearcountdown. For example, Fear 2 with a countdown of 4 reads "2/6".
 */
using UnityEngine;

public class BBInventoryHoHFear : BBInventoryItemQuantity 
{
	public override void updateDisplay()
	{
		int amount = BBGameController.instance.character.inventoryItemQuantity("Fear");
		int countdown = BBGameController.instance.character.inventoryItemQuantity("Fearcountdown") + amount;
		setLabelContent(string.Empty + amount + "/" + countdown);
	}	
}
