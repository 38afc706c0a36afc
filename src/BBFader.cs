using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the UIWidget on this object, or its renderer's material when there is none, up to
/// 1 (startFade) or back down to 0 (startFadeIn(false)) over fadeTime.
/// </summary>
public class BBFader : MonoBehaviour
{
	public float fadeTime = 0.5f;
	
	public void startFade()
	{
		startFadeIn(true);
	}
	
	public void startFadeIn(bool fadeIn)
	{
		StopCoroutine("fade");
		StartCoroutine("fade", fadeIn);
	}
	
	IEnumerator fade(bool fadeIn)
	{
		float startTime = Time.time;
		float lerp = 0;
		while (lerp < 1) {
			lerp = Mathf.Clamp((Time.time - startTime) / fadeTime, 0.0f, 1.0f);
			if (fadeIn) {
				setAlpha(lerp);
			} else {
				setAlpha(1 - lerp);
			}
			yield return null;
		}
	}
	
	void setAlpha(float alpha)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = alpha;
			return;
		}
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
}
