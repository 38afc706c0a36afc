/*
 * At start, sets every animation state's normalized time to phaseShift and its speed to speed.
 */
using UnityEngine;

public class BBAnimationAdjuster : MonoBehaviour
{
	public float phaseShift;
	public float speed = 1.0f;

	// Use this for initialization
	void Start () 
	{
		foreach (AnimationState state in animation)
		{
			state.normalizedTime = phaseShift;
			state.speed = speed;
		}
	}
	

}
