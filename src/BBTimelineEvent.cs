using UnityEngine;

/// <summary>
/// An item on a timeline that starts at triggerTime and lasts duration; the timeline's player
/// calls setClipTime with its current time.
/// </summary>
public class BBTimelineEvent : MonoBehaviour
{
	public float triggerTime;
	public float duration;
	public bool hasTriggered = false;
	public bool inGizmos = false;
	
	public virtual void setClipTime(float time)
	{
	}
}
