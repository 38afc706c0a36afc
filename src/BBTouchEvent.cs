/*
 * Holds one touch, real or mouse-faked, between frames: its id, creation order, current and
 * previous screen positions with their difference, its phase, and the object hit when it was
 * created.
 */
using UnityEngine;

public class BBTouchEvent
{
	public Vector2 screenPosition;
	public Vector2 screenPositionDelta;
	public int touchID;
	public int touchIndex;
	public GameObject touchedObject;
	public TouchPhase phase;
	public Vector2 lastScreenPosition;
	
	public BBTouchEvent ()
	{
	}
	
	public BBTouchEvent (int id, Vector2 pos, GameObject target, TouchPhase thePhase, int index)
	{
		touchID = id;
		screenPosition = pos;
		lastScreenPosition = pos;
		screenPositionDelta = Vector3.zero;
		touchedObject = target;
		phase = thePhase;
		touchIndex = index;
	}
	
	public BBTouchEvent (Touch aTouch, GameObject target, int index)
	{
		touchID = aTouch.fingerId;
		screenPosition = aTouch.position;
		touchedObject = target;
		phase = aTouch.phase;
		lastScreenPosition = screenPosition;
		screenPositionDelta = Vector3.zero;
		touchIndex = index;
	}
	
	/// <summary>
	/// World-space movement since the last update, with both screen points projected through the
	/// given camera at a z of 0.
	/// </summary>
	public Vector3 worldPositionDeltaInCamera (Camera cam)
	{
		Vector3 currentWorld = cam.ScreenToWorldPoint (screenPosition);
		Vector3 lastWorld = cam.ScreenToWorldPoint (lastScreenPosition);
		return currentWorld - lastWorld;
	}
	
	public void updateWithTouch (Touch aTouch)
	{
		phase = aTouch.phase;
		updateWithPosition (aTouch.position);
	}
	
	public void updateWithPosition (Vector2 pos)
	{
		// Example: moving from (100,50) to (110,50) sets the last position to (100,50) and the
		// delta to (10,0).
		lastScreenPosition = screenPosition;
		screenPosition = pos;
		screenPositionDelta = screenPosition - lastScreenPosition;
	}
}
