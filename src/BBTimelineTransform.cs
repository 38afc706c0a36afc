/*
 * Moves one object through four local positions over a timed clip: start to ease-in point during
 * the ease-in, ease-in to ease-out point across the middle, and ease-out to end point during the
 * ease-out. setClipTime takes the timeline time, hides the object outside the clip window, and
 * picks which lerp override sets localPosition.
 */
using UnityEngine;

public class BBTimelineTransform : BBTimelineEaseClip
{
	public Vector3 startPosition;
	public Vector3 easeInPosition;
	public Vector3 easeOutPosition;
	public Vector3 endPosition;
	public GameObject objectToTransform;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	protected override Color clipColor ()
	{	
		return Color.red;
	}
	
	protected override Color easeColor ()
	{	
		return Color.cyan;
	}
	
	public override void setClipTime (float time)
	{
		if (objectToTransform == null) {
			return;
		}
		
		var timeSinceClipTrigger = time - this.triggerTime;
		
		// did it completely finish playing.
		if ((timeSinceClipTrigger > duration)) {
			objectToTransform.SetActive (false);
			return;
		}
		
		//if object isn't playing yet - make sure it is not active
		if (time < triggerTime) {
			objectToTransform.SetActive (false);
			return;
		}
		
		//enabled the object since we are 'in progress'
		objectToTransform.SetActive (true);
		
		// Example: trigger 5, duration 10, easeIn 2, easeOut 3 and time 8 give 3 seconds in,
		// middleDuration 5 and middleLerp 0.2, so the object sits 20% of the way from
		// easeInPosition to easeOutPosition.
		var middleDuration = duration - this.easeIn - this.easeOut;
		var middleLerp = Mathf.InverseLerp (0.0f, middleDuration, timeSinceClipTrigger - easeIn);
		// The middle position is written first on every call; during an ease phase the ease lerp
		// below overwrites it in the same call.
		this.clipLerp (middleLerp);
		
		if (timeSinceClipTrigger < easeIn) {
			var easeInLerpNumber = Mathf.InverseLerp (0.0f, easeIn, timeSinceClipTrigger);
			easeInLerp (easeInLerpNumber);
		} else if (timeSinceClipTrigger > duration - easeOut) {
			var timeRemainingEaseOut = duration - timeSinceClipTrigger;
			if (timeRemainingEaseOut >= 0.0f) {
				// Example: with easeOut 3, 2 seconds left gives 1/3.
				var easeOutLerpNumber = Mathf.InverseLerp (this.easeOut, 0.0f, timeRemainingEaseOut);
				easeOutLerp (easeOutLerpNumber);
			}
		}
	}
	
	public override void clipLerp (float lerpValue)
	{
		objectToTransform.transform.localPosition = Vector3.Lerp (easeInPosition, easeOutPosition, lerpValue);
	}
	
	public override void easeInLerp (float lerpValue)
	{
		objectToTransform.transform.localPosition = Vector3.Lerp (startPosition, easeInPosition, lerpValue);
	}
	
	public override void easeOutLerp (float lerpValue)
	{
		objectToTransform.transform.localPosition = Vector3.Lerp (easeOutPosition, endPosition, lerpValue);
	}
}
