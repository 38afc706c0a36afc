using UnityEngine;

public class BBInventoryItemDamage : BBInventoryItemQuantity 
{
	public override void updateDisplay()
	{
		BBInventoryItem damage = BBGameController.instance.character.bestDamage();
		// If the character doesn't have any weapons, set the damage to Nothing
		if (damage == null) {
			string content = BBConfigManager.instance.stringForKey("inventory no damage");
			setLabelContent(content);
			return;
		}
		setLabelContent(damage.inventoryDescription());
	}
}
