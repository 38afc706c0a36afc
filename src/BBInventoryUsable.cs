/*
 * Replaces the base category text with one button per matching item whose quantity is at least
 * one. The buttons are stacked downward from startLocalPosition by height. The first refresh and
 * the item-used subscription both wait for late load, and each refresh destroys the previous
 * buttons before building new ones.
 */
using UnityEngine;

public class BBInventoryUsable : BBInventoryCategory 
{
	public GameObject buttonPrefab;
	public Vector3 startLocalPosition = Vector3.zero;
	public float height = 45;
	
	private BBArrayList buttons = new BBArrayList();
	
	public void Start()
	{
		// Only late-load registration happens here; subscribing to item-used notifications waits
		// until lateLoad.
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad()
	{
		Invoke("updateDisplay", 0.2f);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}
	
	public new void BBItemWasUsedNotification()
	{
		Invoke("updateDisplay", 0.1f);	
	}

	public override void updateDisplay()
	{
		foreach (GameObject button in buttons) {
			Destroy(button);	
		}
		// The old buttons are destroyed and forgotten before the rebuild, so buttons never pile up
		// across refreshes.
		buttons.Clear();
		
		BBArrayList filteredList = BBInventorySorter.filteredList(BBGameController.instance.character, categories);
		
		if (filteredList.Count == 0) {
			// The label is reactivated first so that handleEmpty's text can be seen.
			listLabel.gameObject.SetActive(true);
			handleEmpty();
			return;	
		}
		
		gameObject.SetActive(true);
		// The text label stays hidden while buttons are showing.
		listLabel.gameObject.SetActive(false);

		int buttonCount = 0;
		Vector3 currentPosition = startLocalPosition;
		foreach (BBInventoryItem item in filteredList) {
			if (item.quantity < 1) {
				continue;
			}
			buttonCount++; 
			GameObject button = NGUITools.AddChild(gameObject, buttonPrefab);
			buttons.Add(button);
			
			button.transform.parent = transform;
			button.transform.localPosition = currentPosition;
			button.transform.localScale = Vector3.one;
			// Each button gets its item through a setInventoryItem message, and buttons without a
			// receiver are simply not told.
			button.SendMessage("setInventoryItem", item, SendMessageOptions.DontRequireReceiver);	
			// Example: a start y of 0 with height 45 puts the third button at y -90.
			currentPosition.y -= height;
		}
		
		// Reset the gameObject active status in case we hid it earlier
		if (buttonCount == 0) {
			// Items that were listed but all had quantity below one end in the same empty state as
			// an empty list.
			listLabel.gameObject.SetActive(true);
			handleEmpty();
			return;	
		}
	}
}
