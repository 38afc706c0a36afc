/*
 * Has every child refresh its display, both when the late-load notification arrives and each time
 * the object is enabled.
 */
using UnityEngine;

public class BBArtGalleryViewController : MonoBehaviour {
	public void Start() {
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad() {
		BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnEnable() {
		BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
	}
}
