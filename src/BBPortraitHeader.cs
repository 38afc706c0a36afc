/*
 * In portrait, swaps a title header and a section header in place each time a header-toggle
 * notification arrives, waiting invokeDelay seconds first. It starts with the title hidden. When
 * the screen is wider than tall, the object destroys itself before subscribing.
 */
using UnityEngine;

public class BBPortraitHeader : MonoBehaviour
{
	public BBConfigTextMesh titleHeader;
	public TextMesh sectionHeader;
	public float invokeDelay = 0.17f;
	
	void Start ()
	{
		if (BBGameScreen.Height() < BBGameScreen.Width()) {	// We're on ipad!
			Destroy(gameObject);
			return;
		}
		
		// Both headers share the title's position, so toggling only changes which one is visible.
		sectionHeader.transform.position = titleHeader.transform.position;
		titleHeader.gameObject.SetActive(false);
		BBNotificationServer.instance.addObserver(gameObject, "BBToggleHeader");
	}
	
	void toggle()
	{
		if (titleHeader.gameObject.activeSelf) {
			titleHeader.gameObject.SetActive(false);
			sectionHeader.gameObject.SetActive(true);
		} else {
			titleHeader.gameObject.SetActive(true);
			sectionHeader.gameObject.SetActive(false);
		}
	}
	
	void BBToggleHeader()
	{
		// BBPageFlipper posts this notification when a flip starts, so the swap happens
		// invokeDelay seconds into the flip.
		Invoke("toggle", invokeDelay);
	}
}
