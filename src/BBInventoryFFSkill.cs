/*
 * Shows an item's quantity plus the base value of the character's best damage item, over a maximum
 * item's quantity. For example, quantity 7, base 2 and maximum 10 read "9/10".
 */
using UnityEngine;

public class BBInventoryFFSkill : BBInventoryStatWithMax 
{
	public override void updateDisplay()
	{
		BBInventoryItem damage = BBGameController.instance.character.bestDamage();

		int value = BBGameController.instance.character.inventoryItemQuantity(itemID);
        if (damage != null) {
            value += damage.baseValue;
        }
		int maxValue = BBGameController.instance.character.inventoryItemQuantity(maxGameID);
		setLabelContent(string.Empty + value + "/" + maxValue);;
	}
}
