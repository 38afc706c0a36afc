using UnityEngine;

/// <summary>
/// A timeline clip in three parts: easeIn seconds of easeInLerp, the middle (middleClip and
/// clipLerp), then easeOut seconds of easeOutLerp; each lerp value runs from 0 to 1 over its part.
/// </summary>
public class BBTimelineEaseClip : BBTimelineEvent
{
	public float easeIn;
	public float easeOut;
	
	public override void setClipTime(float time)
	{
		float timeSinceClipTrigger = time - triggerTime;
		if (timeSinceClipTrigger < 0 || timeSinceClipTrigger > duration) {
			return;
		}
		if (timeSinceClipTrigger < easeIn) {
			easeInLerp(Mathf.InverseLerp(0.0f, easeIn, timeSinceClipTrigger));
		} else if (timeSinceClipTrigger > duration - easeOut) {
			easeOutLerp(Mathf.InverseLerp(duration - easeOut, duration, timeSinceClipTrigger));
		} else {
			middleClip();
			clipLerp(Mathf.InverseLerp(easeIn, duration - easeOut, timeSinceClipTrigger));
		}
	}
	
	public virtual void clipLerp(float lerpValue)
	{
	}
	
	public virtual void easeInLerp(float lerpValue)
	{
	}
	
	public virtual void easeOutLerp(float lerpValue)
	{
	}
	
	public virtual void middleClip()
	{
	}
	
	protected virtual Color clipColor()
	{
		return Color.green;
	}
	
	protected virtual Color easeColor()
	{
		return Color.yellow;
	}
}
