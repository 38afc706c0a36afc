using UnityEngine;

/// <summary>
/// Moves its transform's local position to a destination over a duration (Transform.localPositionTo).
/// </summary>
public class BBLocalPositionTween : MonoBehaviour
{
	Vector3 startPosition;
	Vector3 endPosition;
	float startTime;
	float duration;
	bool moving = false;
	
	public void moveTo(float theDuration, Vector3 destination)
	{
		startPosition = transform.localPosition;
		endPosition = destination;
		startTime = Time.time;
		duration = theDuration;
		moving = true;
	}
	
	void Update()
	{
		if (!moving) {
			return;
		}
		float lerp = (Time.time - startTime) / duration;
		if (lerp >= 1) {
			lerp = 1;
			moving = false;
		}
		transform.localPosition = Vector3.Lerp(startPosition, endPosition, lerp);
	}
}
