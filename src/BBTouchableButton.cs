using UnityEngine;

/// <summary>
/// A touchable that sends doTouchUp to its object when a touch that began on it ends there without
/// moving (a tap); a drag or pinch over it sends nothing.
/// </summary>
public class BBTouchableButton : BBTouchable
{
	public float tapDistance = 10f;
	float travel;
	
	public override void singleTouch (BBTouchEvent touch)
	{
		if (touch.phase == TouchPhase.Began) {
			travel = 0;
		}
		travel += touch.screenPositionDelta.magnitude;
		if (touch.phase == TouchPhase.Ended && travel <= tapDistance) {
			SendMessage ("doTouchUp", SendMessageOptions.DontRequireReceiver);
		}
	}
}
