/*
 * Each frame, posts a named notification to BBNotificationServer when Escape, Menu or backquote is
 * released; more than one can post in the same frame.
 */
using UnityEngine;

public class BBKeyboardInputHandler : MonoBehaviour {
	
	void Update() {
		checkKeyboardInput();
	}

	public void checkKeyboardInput() {
		
		if(Input.GetKeyUp(KeyCode.Escape)) {
			BBNotificationServer.instance.postNotification("BBEscButtonPressed");
		}
		
		if(Input.GetKeyUp(KeyCode.Menu)) {
			BBNotificationServer.instance.postNotification("BBMenuButtonPressed");
		}
		
		if(Input.GetKeyUp(KeyCode.BackQuote)) {
			BBNotificationServer.instance.postNotification("BBBackquoteButtonPressed");
		}
	}
}
