using UnityEngine;
using System.Collections;

/// <summary>
/// Pop animation: lerpPop grows a transform to full size, lerpUnpop shrinks it away; each runs on a
/// BBPopupper on the transform's object.
/// </summary>
public class BBPopupper : MonoBehaviour
{
	public static float POP_TIME = 0.25f;

	public static void lerpPop(Transform target)
	{
		popperFor(target).scaleTo(Vector3.one);
	}

	public static void lerpUnpop(Transform target)
	{
		popperFor(target).scaleTo(new Vector3(float.Epsilon, float.Epsilon, float.Epsilon));
	}

	static BBPopupper popperFor(Transform target)
	{
		BBPopupper popper = target.GetComponent<BBPopupper>();
		if (popper == null)
		{
			popper = target.gameObject.AddComponent<BBPopupper>();
		}
		return popper;
	}

	void scaleTo(Vector3 scale)
	{
		StopCoroutine("lerpScale");
		StartCoroutine("lerpScale", scale);
	}

	IEnumerator lerpScale(Vector3 scale)
	{
		Vector3 start = transform.localScale;
		float startTime = Time.time;
		float lerp = 0;
		while (lerp < 1)
		{
			lerp = (Time.time - startTime) / POP_TIME;
			transform.localScale = Vector3.Lerp(start, scale, lerp);
			yield return null;
		}
		transform.localScale = scale;
	}
}
