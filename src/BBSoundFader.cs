using UnityEngine;
using System.Collections;

public class BBSoundFader : MonoBehaviour {



	public float fadeTime=.75f;
	public float playVolume=.65f;

	public void fadeIn()
	{
		StopAllCoroutines();
		// Starting just above zero and then ramping up to playVolume keeps the fade-in from
		// starting with a jump in volume.
		this.audio.volume=.001f;
		this.audio.Play();
		StartCoroutine(crossfade(playVolume));

	}

	

	public void fadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(crossfade(0f));
	}

	public void fadeToZero(float time)
	{
		float startVolume=this.audio.volume;
		BBAnimationHelper.lerpMe(time,delegate(float lerpValue)
		{
			this.audio.volume=Mathf.Lerp(startVolume,0f,lerpValue);
		});
	}

	/// <summary>
	/// Steps the volume every 0.05s over fadeTime. A fade to zero then stops the source. A new fade-in
	/// or fade-out stops the fade still running.
	/// </summary>
	IEnumerator crossfade(float finalVolume)
	{
		float fStartTime=Time.time;
		float fLerpLength=this.fadeTime;
		float fCurrLerp=(Time.time-fStartTime)/fLerpLength;

		float startVolume=this.audio.volume;

		
		while(fCurrLerp <= 1.0f) 
		{
			fCurrLerp=(Time.time-fStartTime)/fLerpLength;
			
			this.audio.volume=Mathf.Lerp(startVolume,finalVolume,fCurrLerp);
			yield return new WaitForSeconds(.05f);
		}

		if(finalVolume==0)
		{
			this.audio.Stop();
		}
	}
	

	
}
