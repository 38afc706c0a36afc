using UnityEngine;

/// <summary>
/// A timeline event target: posts notificationName when its trigger fires.
/// </summary>
public class BBClipEvent : MonoBehaviour
{
	public string notificationName;
	
	public void OnClipTrigger()
	{
		BBNotificationServer.instance.postNotification(notificationName);
	}
}
