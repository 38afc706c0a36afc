/*
 * Shows the character's name in place of an item quantity, reusing the base label's refresh
 * timing.
 */
using UnityEngine;

public class BBInventoryName : BBInventoryItemQuantity 
{
	public override void updateDisplay()
	{
		setLabelContent(BBGameController.instance.character.name());
	}
}
