/*
 * Places the object horizontally at a fraction of the screen width, measured from centre.
 */
using UnityEngine;

public class BBUISpacer : MonoBehaviour { 
	public float normalizedXPosition=0.5f;
	float pixelJitter=0;
	// Use this for initialization
	void Start () {
		float ratio=BBGameScreen.Height()/ BBGameScreen.Width();
		float width=BBGameScreen.Height();
		// Dividing height by height/width gives the width back. For a width of 1024, a position of
		// 0.5 gives x = 0 and 0 gives x = -512. With pixelJitter at 0, the random offset is always
		// 0.
		float newWidth=width/ratio;
		Vector3 pos=transform.localPosition;
		pos.x=newWidth/-2+normalizedXPosition*newWidth;
		pos.x+=Random.Range(-pixelJitter/2.0f,pixelJitter/2.0f);
		transform.localPosition=pos;
	}
}
