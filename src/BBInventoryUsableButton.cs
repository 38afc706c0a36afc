using UnityEngine;

/// <summary>
/// One button of a BBInventoryUsable list: shows the item it is given and uses it when pressed, so
/// the inventory labels refresh on BBItemWasUsedNotification.
/// </summary>
public class BBInventoryUsableButton : MonoBehaviour
{
	public UILabel label;
	public BBInventoryItem item;

	public void setInventoryItem(BBInventoryItem anItem)
	{
		item = anItem;
		label.text = item.inventoryDescription();
	}

	void buttonDidPress()
	{
		BBGameController.instance.character.useItem(item);
		BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
	}
}
