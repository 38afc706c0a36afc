/*
 * Mutes this object's AudioSource while the sound-effects preference is 0, its default, restores
 * the starting volume otherwise, and rechecks on each BBSoundSettingsChanged notification.
 */
using UnityEngine;

public class BBSoundEffect : MonoBehaviour {


	float startVolume;

	void Start ()
	{
		this.startVolume=this.audio.volume;
		
		BBNotificationServer.instance.addObserver(gameObject,"BBSoundSettingsChanged");
		this.BBSoundSettingsChanged();

        
    }

	
	void BBSoundSettingsChanged()
	{
		if(PlayerPrefs.GetInt("BBSoundEffectsOn",0)==0)
		{
			this.audio.volume=0f;
		}
		else
		{
			this.audio.volume=this.startVolume;
		}
	}
	


	
}
