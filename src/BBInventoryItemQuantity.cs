/*
 * Base label for one character item. It registers for late load and for item-used notifications,
 * then refreshes 0.2 s after late load and 0.1 s after each use. By default it shows the item
 * quantity followed by postText, and subclasses override updateDisplay while reusing
 * setLabelContent.
 */
using UnityEngine;

public class BBInventoryItemQuantity : MonoBehaviour
{
	public string itemID = "stamina";
	public string postText = string.Empty;

	public void Start()
	{
		BBNotificationServer.instance.registerForLateLoad(gameObject);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}
	
	public void lateLoad()
	{
		Invoke("updateDisplay", 0.2f);
	}
	
	public void BBItemWasUsedNotification()
	{
		Invoke("updateDisplay", 0.1f);	
	}
	
	public virtual void updateDisplay()
	{
		int quantity = BBGameController.instance.character.inventoryItemQuantity(itemID);
		setLabelContent(string.Empty + quantity + postText);
	}
	
	public void setLabelContent(string content)
	{
		// A BBUILabelContent on the same object takes precedence; otherwise a UILabel is expected
		// on this object.
		BBUILabelContent bbLabel = gameObject.GetComponent<BBUILabelContent>();	
		if (bbLabel != null) {
			bbLabel.setLabelContent(content);
			return;
		}
		
		UILabel label = gameObject.GetComponent<UILabel>();
		label.text = content;	
		label.MarkAsChanged();
	}
}
