/*
 * Shows the dice of the character's best damage item, or of the configured weapon item when
 * zombatDoOverrideWeapon is set. The format is the dice count, "D6" and a signed base: 2 dice with
 * base 3 read "2D6+3" and base -1 reads "2D6-1". If no item is found, the label is left unchanged.
 */
using UnityEngine;

public class BBInventoryItemDamageDice : BBInventoryItemQuantity 
{
	public override void updateDisplay()
	{
		BBInventoryItem damage = BBGameController.instance.character.bestDamage();
		if (BBConfigManager.instance.boolForKey("zombatDoOverrideWeapon")) {
    		string weaponGameID = BBConfigManager.instance.stringForKey("zombatWeaponGameID");
   			damage = BBGameController.instance.character.inventoryItem(weaponGameID);
   		}
		
		if (damage == null) {
			return;	
		}
		if (damage.baseValue > 0) {
			setLabelContent(string.Empty + damage.diceValue + "D6+" + damage.baseValue);
		} else if (damage.baseValue < 0) {
			// A negative base already carries its minus sign when concatenated.
			setLabelContent(string.Empty + damage.diceValue + "D6" + damage.baseValue);
		} else {
			setLabelContent(string.Empty + damage.diceValue + "D6");
		}
	}
}
