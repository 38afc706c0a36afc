using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen cover: the UIWidget on this object fades in, the middle action runs while the screen
/// is covered, then it fades out and the done action runs. target, when set, is told
/// "fadeOutComplete" once the screen is covered.
/// </summary>
public class BBSimpleFader : MonoBehaviour
{
	public GameObject target;
	public Camera fadeCamera;
	public float fadeTime = 0.25f;
	
	public void turnOnCamera()
	{
		fadeCamera.enabled = true;
	}
	
	public void turnOffCamera()
	{
		fadeCamera.enabled = false;
	}
	
	public void fadeWithActions(Action midAction, Action doneAction)
	{
		StartCoroutine(fade(midAction, doneAction));
	}
	
	IEnumerator fade(Action midAction, Action doneAction)
	{
		float startTime = Time.time;
		while (Time.time - startTime < fadeTime) {
			setAlpha((Time.time - startTime) / fadeTime);
			yield return null;
		}
		setAlpha(1);
		if (target != null) {
			target.SendMessage("fadeOutComplete", SendMessageOptions.DontRequireReceiver);
		}
		midAction();
		
		startTime = Time.time;
		while (Time.time - startTime < fadeTime) {
			setAlpha(1 - (Time.time - startTime) / fadeTime);
			yield return null;
		}
		setAlpha(0);
		doneAction();
	}
	
	void setAlpha(float alpha)
	{
		GetComponent<UIWidget>().alpha = alpha;
	}
}
