/*
 * Runs time-based animations as coroutines: each lerpMe overload ends in doStandardLerp, which
 * passes elapsed time divided by duration to a callback each frame and then runs an optional
 * completion. The other helpers defer an action by one frame, by a number of seconds, or until the
 * next key press.
 */
using UnityEngine;
using System.Collections;

public class BBAnimationHelper : MonoBehaviour {

	private static BBAnimationHelper sharedInstance = null;
	public static BBAnimationHelper instance {
		get {
			// The helper is found once and cached; if the scene has none, the getter logs a
			// message and returns null.
			if(sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBAnimationHelper)) as BBAnimationHelper;
				if(sharedInstance == null) {
					Debug.Log("Could not locate a BBAnimationHelper object. You have to have exactly one BBAnimationHelper in the scene.");
				}
			}
			return sharedInstance;
		}
	}

	public static void lerpMe(float time, System.Action<float> lerpAction) {
		lerpMe(null, time, lerpAction, null);
	}

	public static void lerpMe(float time, System.Action<float> lerpAction, System.Action completion) {
		lerpMe(null, time, lerpAction, completion);
	}

	public static void lerpMe(MonoBehaviour script, float time, System.Action<float> lerpAction) {
		// A null script makes the shared helper host the coroutine.
		if(script == null) {
			instance.StartCoroutine(doStandardLerp(time, lerpAction, null));
		}
		else {
			script.StartCoroutine(doStandardLerp(time, lerpAction, null));
		}
	}

	public static void lerpMe(MonoBehaviour script, float time, System.Action<float> lerpAction, System.Action completion) {
		if(script == null) {
			instance.StartCoroutine(doStandardLerp(time, lerpAction, completion));
		}
		else {
			script.StartCoroutine(doStandardLerp(time, lerpAction, completion));
		}
	}

	public static IEnumerator doStandardLerp(float time, System.Action<float> lerpAction, System.Action completion) {
		
		float fStartTime = Time.time;
		float fLerpLength = time;
		// Example: with time 2 started at Time.time 10, the callback gets 0 first, 0.5 at 11, and
		// a last value above 1 before completion runs. With time 0 the ratio is 0/0, which is NaN,
		// so the loop never runs and only completion fires.
		float fCurrLerp = (Time.time - fStartTime)/fLerpLength;
		
		while(fCurrLerp <= 1) {
			fCurrLerp = (Time.time - fStartTime)/fLerpLength;
			lerpAction.Invoke(fCurrLerp);
			
			yield return null;
		}
		
		if(completion != null) {
			completion();
		}
	}

	public static void playOnNextFrame(MonoBehaviour script, System.Action completion) {
		script.StartCoroutine(oneFrame(completion));
	}

	public static IEnumerator oneFrame(System.Action completion) {
		yield return null;
		completion.Invoke();
	}

	public static void playAfterDelay(MonoBehaviour script, float delay, System.Action completion) {
		script.StartCoroutine(afterDelay(delay, completion));
	}

	public static void playOnNextInputEvent(System.Action completion) {
		// Each call adds a new keyboard-only notifier to the helper's object, and that notifier
		// removes itself after firing once.
		BBInputEventNotifier notifier = instance.gameObject.AddComponent<BBInputEventNotifier>();
		notifier.notifyOnKeyDown = true;
		notifier.notifyOnMouseDown = false;
		notifier.notifyOnTouchDown = false;
		notifier.destroyOnComplete = true;
		notifier.completionAction = completion;
	}

	public static IEnumerator afterDelay(float delay, System.Action completion) {
		yield return new WaitForSeconds(delay);
		completion.Invoke();
	}
}
