using UnityEngine;

/// <summary>
/// Opens or closes one of the GamePage's screens, as the scene's navigation would: a screen with a
/// BBPanelSlider slides in (and the notification is posted, so the screen refreshes or opens) or out; a
/// closing control also closes its screen on BBCloseSettingsNotification. A screen that
/// BBInventoryCreator made is destroyed on close and a new creator put back, since the creator
/// removes itself after one use.
/// </summary>
public class ScenePanel : MonoBehaviour
{
	public GameObject panel;
	public bool opens;
	public string notification;
	public GameObject creatorPrefab;

	void Start()
	{
		if (!opens)
		{
			BBNotificationServer.instance.addObserver(gameObject, "BBCloseSettingsNotification");
		}
	}

	void OnClick()
	{
		if (opens)
		{
			if (panel != null)
			{
				BBNotificationServer.instance.postNotification("BBSlidePanelIn", panel);
			}
			BBNotificationServer.instance.postNotification(notification);
		}
		else if (creatorPrefab != null)
		{
			Destroy(panel);
			Instantiate(creatorPrefab);
		}
		else
		{
			BBNotificationServer.instance.postNotification("BBPanelSmash", panel);
		}
	}

	public void BBCloseSettingsNotification()
	{
		OnClick();
	}
}
