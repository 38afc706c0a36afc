/*
 * Fades the material float "_InvFade" from 1 to 0 over shimmerDelay seconds whenever a page-flip
 * or shimmer notification arrives. Triggers that arrive while a fade is running are ignored.
 */
using UnityEngine;
using System.Collections;

public class GWPageShimmer : MonoBehaviour {
	public float shimmerDelay = 0.5f;
	/// <summary>
	/// ShimmerLerp holds this true for its whole run, and both triggers check it so fades never
	/// overlap.
	/// </summary>
	bool isShimmering;


	// Use this for initialization
	void Start () {
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayPageFlip");
		BBNotificationServer.instance.addObserver(gameObject, "GWShimmerTrigger");
	}

	public void GWShimmerTrigger() {
		if (isShimmering) {
			return;
		}
		StartCoroutine("ShimmerLerp");
	}

	public void BBPlayPageFlip () {
		if (isShimmering) {
			return;
		}
		StartCoroutine ("ShimmerLerp");
	}

	IEnumerator ShimmerLerp() {
		isShimmering = true;

		// +++ ANIMATED STEP ++++++++++++++++++++++++++++
		float fStartTime = Time.time;
        float fLerpLength = shimmerDelay;
        float fCurrLerp = (Time.time - fStartTime)/fLerpLength;
        gameObject.renderer.material.SetFloat ("_InvFade", 1.0f);
		
		// Mathf.Lerp clamps t, so the final pass, with fCurrLerp above 1, writes exactly 0.
		while (fCurrLerp <= 1) {
			fCurrLerp = (Time.time - fStartTime)/fLerpLength;
			gameObject.renderer.material.SetFloat ("_InvFade", Mathf.Lerp(1.0f, 0.0f, fCurrLerp));
			yield return null;
		}
		// +++ ANIMATED STEP ++++++++++++++++++++++++++++

		isShimmering = false;
	}
}
