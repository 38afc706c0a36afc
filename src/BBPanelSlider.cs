using UnityEngine;
using System.Collections;

/// <summary>
/// Slides its panel between its home position (taken at Start) and home + outOffset, where it
/// starts. The BBSlidePanelIn and BBPanelSmash notifications move it only when they name its panel.
/// </summary>
public class BBPanelSlider : MonoBehaviour
{
	public Vector3 outOffset = new Vector3(0, -1000, 0);
	public float slideTime = 0.5f;

	Vector3 _homePosition;

	void Start()
	{
		_homePosition = transform.localPosition;
		transform.localPosition = _homePosition + outOffset;
		BBNotificationServer.instance.addObserver(gameObject, "BBSlidePanelIn");
		BBNotificationServer.instance.addObserver(gameObject, "BBPanelSmash");
	}

	public void BBSlidePanelIn(GameObject panel)
	{
		if (panel != gameObject)
		{
			return;
		}
		StopCoroutine("slideTo");
		StartCoroutine("slideTo", _homePosition);
	}

	public void BBSlidePanelOut(GameObject panel)
	{
		StopCoroutine("slideTo");
		StartCoroutine("slideTo", _homePosition + outOffset);
	}

	public void BBPanelSmash(GameObject panel)
	{
		if (panel == gameObject)
		{
			BBSlidePanelOut(panel);
		}
	}

	IEnumerator slideTo(Vector3 destination)
	{
		Vector3 start = transform.localPosition;
		float startTime = Time.time;
		float lerp = 0;
		while (lerp < 1)
		{
			lerp = (Time.time - startTime) / slideTime;
			transform.localPosition = Vector3.Lerp(start, destination, lerp);
			yield return null;
		}
		transform.localPosition = destination;
	}
}
