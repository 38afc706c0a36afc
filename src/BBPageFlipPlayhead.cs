using UnityEngine;
using System;

/// <summary>
/// Plays the page flip on the overlay and calls completionAction when it has run.
/// </summary>
public class BBPageFlipPlayhead : MonoBehaviour
{
	public float flipTime = 0.3f;
	public Action completionAction;
	
	/// <summary>
	/// A backward flip runs mirrored.
	/// </summary>
	public void moveToStart(bool flipForward)
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (flipForward ? 1f : -1f);
		transform.localScale = scale;
	}
	
	public void playFlip()
	{
		Invoke("flipDidEnd", flipTime);
	}
	
	void flipDidEnd()
	{
		completionAction();
	}
}
