/*
 * Labels the current section as "ARCHIVE #" plus its display id, at start and on every
 * section-reflow notification. The label is blank for non-game books and for display ids below 1.
 */
using UnityEngine;

public class BBPageNumberDisplay : MonoBehaviour
{
	UILabel myLabel;
	
	void Start ()
	{
		myLabel = GetComponent<UILabel>();
		BBNotificationServer.instance.addObserver(gameObject, "BBSectionDidReflow");
		BBSectionDidReflow();
	}
	
	void BBSectionDidReflow()
	{
		if (BBGameController.instance.nonGameBook) {
			myLabel.text = string.Empty;
		} else if (BBGameController.instance.section.displayID < 1) {
			myLabel.text = string.Empty;	
		} else {
			myLabel.text = "ARCHIVE #" + BBGameController.instance.section.displayID;
		}
	}
}
