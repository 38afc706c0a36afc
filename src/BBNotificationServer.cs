using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Named notifications: each observer receives a message with the notification's name, with the
/// posted GameObject as its argument when one is given.
/// </summary>
public class BBNotificationServer : MonoBehaviour
{
	private static BBNotificationServer sharedInstance = null;

	public static BBNotificationServer instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(BBNotificationServer)) as BBNotificationServer;
				if (sharedInstance == null)
				{
					Debug.Log("Could not locate a BBNotificationServer object. You have to have exactly one BBNotificationServer in the scene.");
				}
			}
			return sharedInstance;
		}
	}

	private Dictionary<string, List<GameObject>> observers = new Dictionary<string, List<GameObject>>();

	public void addObserver(GameObject observer, string notificationName)
	{
		if (!observers.ContainsKey(notificationName))
		{
			observers[notificationName] = new List<GameObject>();
		}
		if (!observers[notificationName].Contains(observer))
		{
			observers[notificationName].Add(observer);
		}
	}

	public void removeObserver(GameObject observer, string notificationName)
	{
		if (observers.ContainsKey(notificationName))
		{
			observers[notificationName].Remove(observer);
		}
	}

	public void postNotification(string notificationName)
	{
		postNotification(notificationName, null);
	}

	/// <summary>
	/// Observers destroyed since they registered are dropped; the list is copied first, so an
	/// observer may add or remove observers while it is called.
	/// </summary>
	public void postNotification(string notificationName, GameObject argument)
	{
		if (!observers.ContainsKey(notificationName))
		{
			return;
		}
		observers[notificationName].RemoveAll(observer => observer == null);
		foreach (GameObject observer in new List<GameObject>(observers[notificationName]))
		{
			if (observer == null)
			{
				continue;
			}
			if (argument == null)
			{
				observer.SendMessage(notificationName, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				observer.SendMessage(notificationName, argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Sends "lateLoad" on the next frame, after the object's Start has run.
	/// </summary>
	public void registerForLateLoad(GameObject target)
	{
		StartCoroutine(sendLateLoad(target));
	}

	IEnumerator sendLateLoad(GameObject target)
	{
		yield return null;
		if (target != null)
		{
			target.SendMessage("lateLoad", SendMessageOptions.DontRequireReceiver);
		}
	}
}
