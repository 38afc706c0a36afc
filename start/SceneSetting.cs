using UnityEngine;

/// <summary>
/// A control of the settings screen, as the scene's settings script would do it: it changes its
/// setting (an on/off preference, the BBFontSize preference within the config's minFontSize and
/// maxFontSize, or the font set), posts the notification that tells the game, and shows the setting.
/// </summary>
public class SceneSetting : MonoBehaviour
{
	public string preference;
	public float fontStep;
	public int fontSetStep;
	public string notification;
	public UILabel stateLabel;
	public string caption;

	void Start()
	{
		showState();
	}

	void OnClick()
	{
		if (fontSetStep != 0)
		{
			BBFontController.instance.incrementFontSetIndex(fontSetStep);
		}
		else if (fontStep != 0)
		{
			float size = PlayerPrefs.GetFloat("BBFontSize", 10f) + fontStep;
			size = Mathf.Clamp(size, BBConfigManager.instance.floatForKey("minFontSize"), BBConfigManager.instance.floatForKey("maxFontSize"));
			PlayerPrefs.SetFloat("BBFontSize", size);
		}
		else
		{
			PlayerPrefs.SetInt(preference, 1 - PlayerPrefs.GetInt(preference, 0));
		}
		if (notification != null)
		{
			BBNotificationServer.instance.postNotification(notification);
		}
		showState();
	}

	void showState()
	{
		string state;
		if (fontSetStep != 0)
		{
			state = BBFontController.instance.keyForTextFont();
		}
		else if (fontStep != 0)
		{
			state = string.Empty + PlayerPrefs.GetFloat("BBFontSize", 10f);
		}
		else
		{
			state = PlayerPrefs.GetInt(preference, 0) == 1 ? "On" : "Off";
		}
		stateLabel.text = caption + ": " + state;
	}
}
