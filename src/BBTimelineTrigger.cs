using UnityEngine;

/// <summary>
/// Fires every BBClipEvent once, the first time clip time reaches triggerTime, unless more than a
/// second has already passed by then.
/// </summary>
public class BBTimelineTrigger : BBTimelineEvent
{
	public BBClipEvent[] eventsToTrigger;
	public Color gizmoColor = Color.red;
	
	void OnDrawGizmos ()
	{
		// Forces the gizmo box to one unit wide, matching the one-second firing window below.
		duration = 1.0f;
		Gizmos.color = gizmoColor;
		var center = this.transform.position;
		center.x += duration / 2.0f;
		Gizmos.DrawWireCube (center, new Vector3 (duration, 1.0f, 1.0f));
	}
	
	public override void setClipTime (float time)
	{
		//don't fire events after we've already fired them.
		if (hasTriggered) {
			return;
		}
		//don't fire event with I'm making the gizmos - that's for laying out the movie in world space
		if (inGizmos) {
			return;
		}
		
		base.setClipTime (time);
		// Marks the trigger as fired even when the window has passed, so seeking past it never
		// fires the events later.
		if (time >= triggerTime) {
			hasTriggered = true;
		}
		
		//don't fire events before the event or if we are past the end of the event
		if (time < triggerTime || time >= triggerTime + 1.0f) {
			return;
		}
		
		//Fire all the events:)
		foreach (BBClipEvent be in eventsToTrigger) {
			be.OnClipTrigger ();
		}
	}
}
