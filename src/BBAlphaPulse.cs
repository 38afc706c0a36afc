using UnityEngine;

/// <summary>
/// Pulses a UISprite's alpha between startAlpha and endAlpha, keeping the colour read in Start.
/// </summary>
public class BBAlphaPulse : MonoBehaviour {

	public float startAlpha = 0.5f;
	public float endAlpha = 1.0f;
	public float speed = 2.0f;

	private Color color;
	private UISprite sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<UISprite>();
		color = sprite.color;
	}
	
	// Update is called once per frame
	void Update () {

		// Maps sin into 0..1, so one full pulse lasts 2π/speed seconds, about 3.1 s at speed 2.
		float calc = (Mathf.Sin(Time.timeSinceLevelLoad * speed) + 1)/2;
	
		color.a = Mathf.Lerp(startAlpha, endAlpha, calc);
		sprite.color = color;

	}
}
