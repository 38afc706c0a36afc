/*
 * Plays this object's AudioSource while the sound-effects preference is on and stops it otherwise,
 * rechecking on each BBSoundSettingsChanged notification.
 */
using UnityEngine;

public class BBStandaloneSound : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        BBNotificationServer.instance.addObserver(gameObject,"BBSoundSettingsChanged");
		BBSoundSettingsChanged();
	}
	
	public void BBSoundSettingsChanged()
	{
		if(PlayerPrefs.GetInt("BBSoundEffectsOn",0)==0)
		{
			audio.Stop();
		}
		else
		{
			audio.Play();
		}
	}
}
