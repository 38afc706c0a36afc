using UnityEngine;

/// <summary>
/// A timeline clip in three parts: easeIn seconds of easeInLerp, the middle (middleClip and
/// clipLerp), then easeOut seconds of easeOutLerp; each lerp value runs from 0 to 1 over its part.
/// </summary>
public class BBTimelineEaseClip : BBTimelineEvent
{
	public float easeIn;
	public float easeOut;
	
	void OnDrawGizmos()
	{
		Vector3 center = transform.position;
		float middle = duration - easeIn - easeOut;
		Gizmos.color = easeColor();
		Gizmos.DrawWireCube(new Vector3(center.x + easeIn / 2.0f, center.y, center.z), new Vector3(easeIn, 1.0f, 1.0f));
		Gizmos.DrawWireCube(new Vector3(center.x + duration - easeOut / 2.0f, center.y, center.z), new Vector3(easeOut, 1.0f, 1.0f));
		Gizmos.color = clipColor();
		Gizmos.DrawWireCube(new Vector3(center.x + easeIn + middle / 2.0f, center.y, center.z), new Vector3(middle, 1.0f, 1.0f));
	}
	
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
