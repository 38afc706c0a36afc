/*
 * Displays one image full screen. It hands the directory and name to the inline image, loads it
 * and starts both faders. On doTouchUp it fades both back and destroys the object 1 s later, which
 * leaves the fade time to finish.
 */
using UnityEngine;

public class BBFullScreenImage : MonoBehaviour {
	public string resourceDirectory=string.Empty;
	public string imageName=string.Empty;
	public BBFader blackBackdrop;
	public BBFader imageFader;
	public BBInlineImage image;
	public bool showOnStart=false;
	public Camera popupCamera;
	void Start() {
		if (showOnStart) {
			showImage();	
		}
	}
	
	public void showImage() {
		image.resourceDirectory=resourceDirectory;
		image.imageName=imageName;
		
		image.loadTexture();
		blackBackdrop.startFade();
		imageFader.startFade();
	}
	
	
	
	void doTouchUp() {
		blackBackdrop.startFadeIn(false);
		imageFader.startFadeIn(false);
		Invoke("delayedDestroy",1);
	}
	
	void delayedDestroy() {
		Destroy(gameObject);
	}
}
