/*
 * Plays position animations on shakeTarget. A hit produces a random jitter whose length depends on
 * the attack result, and a miss produces a sideways dodge. The target's own attack produces a
 * forward thrust for melee or a backward recoil for ranged. _motions counts running coroutines:
 * each start increments it and each coroutine decrements it on finishing. Dodge, thrust and recoil
 * share a two-phase lerp: out to an offset over a quarter of dodgeDelay, then back over the full
 * dodgeDelay.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Moves shakeTarget for hit feedback and for attack and dodge motions, always returning it to
/// where it rested when the motion began.
/// </summary>
public class GWObjectShake : MonoBehaviour {
	public float shakeAmount = 0.01f;
	public float shakeDelay = 0.3f;
	public float shakeIntermission = 0.01f;
	public float dodgeAmount = 0.25f;
	public float dodgeDelay = 1.0f;
	public GameObject shakeTarget;
	Vector3 _originalPos;
	/// <summary>
	/// ObjectShake copies this into its own countdown before its first yield. StartCoroutine runs
	/// the coroutine up to that point at once, so a later shake call cannot change an earlier
	/// shake's length.
	/// </summary>
	float _currShakeDelay;
	int _motions;

	// Use this for initialization
	void Start () {
		// With no target assigned, the component moves its own object.
		if (shakeTarget == null) {
			shakeTarget = gameObject;
		}
	}

	// Unity stops the coroutines when the object is turned off, so none is running any more.
	void OnDisable() {
		_motions = 0;
	}

	public void StartGWAttack(Boolean melee = true) {
		// The post-increment tests the count from before this motion, so the rest point is
		// recorded only when the first concurrent motion starts.
		if (_motions++ == 0) {
			_originalPos = shakeTarget.transform.position;
		}
		if (melee) {
			// Melee moves toward -z and ranged moves toward +z, each by dodgeAmount.
			StartCoroutine("ObjectThrust");
		} else {
			StartCoroutine("ObjectRecoil");
		}
	}

	public void StartGWObjectShake(GWAttackResult result) {
		switch (result) {
			case GWAttackResult.MISS:
				Debug.Log("DODGE!");
				if (_motions++ == 0) {
					_originalPos = shakeTarget.transform.position;
				}
				StartCoroutine("ObjectDodge");
				// MISS returns here because it has already done its own increment and capture, and
				// the shared ones below would count it twice.
				return;
			case GWAttackResult.SHRUG:
				// With shakeDelay 0.3, SHRUG jitters for 0.03 s, ARMOUR for 0.06 s and HIT for 0.3
				// s. Any other result gets 0, so ObjectShake skips the jitter and only snaps back.
				_currShakeDelay = shakeDelay * 0.1f;
				break;
			case GWAttackResult.ARMOUR:
				_currShakeDelay = shakeDelay * 0.2f;
				break;
			case GWAttackResult.HIT:
				_currShakeDelay = shakeDelay;
				break;
			default:
				_currShakeDelay = 0f;
				break;
		}
		// The resting position is captured only when no motion is running, so that the last frame
		// of every motion snaps back to it rather than to a point another motion displaced it to.
		if (_motions++ == 0) {
			_originalPos = shakeTarget.transform.position;
		}
		StartCoroutine("ObjectShake");
	}

	IEnumerator ObjectShake() {

		// A shakeAmount of 0 or less skips the jitter, but the count is still decremented and the
		// position reset below.
		if (shakeAmount > 0) { 
			float currTime = _currShakeDelay;
			while (currTime > 0) {
				// Each axis offset is uniform in [-shakeAmount, shakeAmount] and is taken from the
				// rest point each tick, so offsets never accumulate.
				float rattleAmount = UnityEngine.Random.value * shakeAmount * 2 - shakeAmount;
				Vector3 pp = _originalPos; 
				pp.y += rattleAmount;
				float rollAmount = UnityEngine.Random.value * shakeAmount * 2 - shakeAmount;
				pp.x += rollAmount;

				shakeTarget.transform.position = pp;

				// With shakeDelay 0.3 and an intermission of 0.01, a HIT shake runs about 30
				// ticks.
				yield return new WaitForSeconds(shakeIntermission);

				currTime -= shakeIntermission;
			}
		}

		_motions--;
		shakeTarget.transform.position = _originalPos;
	}

	IEnumerator ObjectDodge() {
		Debug.Log("DODGE!");

		float fStartTime = Time.time;
        // With dodgeDelay 1.0, the move out takes 0.25 s and the return takes 1.0 s.
        float fLerpLength = dodgeDelay/4;
        float fCurrLerp = (Time.time - fStartTime)/fLerpLength;
		// The destination is measured from shakeTarget's rest point.
		Vector3 destination = _originalPos;
		destination += new Vector3(dodgeAmount, 0.0f, 0.0f);

        while (fCurrLerp <= 1) {
            fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            // Lerping from the current position with a rising t eases in. Vector3.Lerp clamps t at
            // 1, so the last pass, where fCurrLerp has passed 1, lands exactly on the destination.
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }

        fStartTime = Time.time;
        fLerpLength = dodgeDelay;
        fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            destination = _originalPos;
        while (fCurrLerp <= 1) {
        	fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }
		// The count drops only after the target is back at rest, so a motion started meanwhile
		// does not re-record a displaced position.
		_motions--;
	}

	IEnumerator ObjectThrust() {
		Debug.Log("DODGE!");

		float fStartTime = Time.time;
        float fLerpLength = dodgeDelay/4;
        float fCurrLerp = (Time.time - fStartTime)/fLerpLength;
		Vector3 destination = _originalPos;
		// The thrust offset is along -z.
		destination += new Vector3(0.0f, 0.0f, -dodgeAmount);

        while (fCurrLerp <= 1) {
            fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }

        fStartTime = Time.time;
        fLerpLength = dodgeDelay;
        fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            destination = _originalPos;
        while (fCurrLerp <= 1) {
        	fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }
		_motions--;
	}

	IEnumerator ObjectRecoil() {
		Debug.Log("DODGE!");

		float fStartTime = Time.time;
        float fLerpLength = dodgeDelay/4;
        float fCurrLerp = (Time.time - fStartTime)/fLerpLength;
		Vector3 destination = _originalPos;
		// The recoil offset is along +z, opposite to the thrust.
		destination += new Vector3(0.0f, 0.0f, dodgeAmount);

        while (fCurrLerp <= 1) {
            fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }

        fStartTime = Time.time;
        fLerpLength = dodgeDelay;
        fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            destination = _originalPos;
        while (fCurrLerp <= 1) {
        	fCurrLerp = (Time.time - fStartTime)/fLerpLength;
            shakeTarget.transform.position = Vector3.Lerp(shakeTarget.transform.position, destination, fCurrLerp);
        	yield return null;
        }
		_motions--;
	}
}
