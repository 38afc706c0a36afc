/*
 * Polls input each frame and invokes completionAction on the first enabled trigger: a typed
 * character, a left mouse press, or a new first touch, checked in that order and firing at most
 * once per frame.
 */
using UnityEngine;

public class BBInputEventNotifier : MonoBehaviour {
	public System.Action completionAction;
	
	public bool notifyOnMouseDown = true;
	public bool notifyOnKeyDown = true;
	public bool notifyOnTouchDown = true;
	
	public bool destroyOnComplete = true;
	
	void Update() {
		if(completionAction == null) {
			return;
		}
		
		if(notifyOnKeyDown && (Input.inputString.Length > 0)) {
			notifyComplete();
			return;
		}
		
		if(notifyOnMouseDown && Input.GetMouseButtonDown(0)) {
			notifyComplete();
			return;
		}
		
		if(notifyOnTouchDown && (Input.touchCount > 0) && Input.GetTouch(0).phase == TouchPhase.Began) {
			notifyComplete();
			return;
		}
	}
	
	void notifyComplete() {
		Debug.Log("NOTIFY COMPLETE");
		completionAction.Invoke();
		
		if(destroyOnComplete) {
			// This removes only the component and leaves the GameObject in place.
			Destroy(this);
		}
	}
}
