using UnityEngine;

/// <summary>
/// Drives the "_Height" float on each object's shared material, shown while above startHeight and
/// hidden again at exactly startHeight.
/// </summary>
public class GWTimelineFadeModel : BBTimelineEaseClip
{
	public GameObject[] objectsToFade;
	public float startHeight;
	public float destHeight = 1.0f;
	
	// Use this for initialization
	void Start ()
	{
		setHeight (startHeight);
	}
	
	void setHeight (float alpha)
	{
		foreach (GameObject gameObj in objectsToFade) {
			//set active when we are gradually appearing
			if (alpha != startHeight) {
				gameObj.SetActive (true);
			}
			
			var mat = gameObj.renderer.sharedMaterial;
			// sharedMaterial is changed, so every renderer that uses the same material changes
			// with it.
			mat.SetFloat ("_Height", alpha);
			
			//set not active when we are gradually disappearing
			if (alpha == startHeight) {
				gameObj.SetActive (false);
			}
		}
	}
	
	public override void middleClip ()
	{
		//make sure in the middle clip that this object is fully visible.
		setHeight (this.destHeight);
	}
	public override void easeInLerp (float lerpValue)
	{
		setHeight (Mathf.Lerp (startHeight, destHeight, lerpValue));
	}
	
	public override void easeOutLerp (float lerpValue)
	{
		if (lerpValue > 0.5f) {
			// Posts on every ease-out frame past the halfway point, not just once.
			BBNotificationServer.instance.postNotification ("GWShimmerTrigger");
		}
		setHeight (Mathf.Lerp (destHeight, startHeight, lerpValue));
	}
}
