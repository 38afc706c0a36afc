using UnityEngine;

/// <summary>
/// Lets an inline image open full screen. Once placed on its page, an image whose collider is enabled
/// (zooming allowed) listens for taps on it; a tap then opens the picture in fullScreenImagePrefab.
/// </summary>
public class BBZoomableImage : MonoBehaviour
{
	public GameObject fullScreenImagePrefab;

	public void placeRemoteCollider()
	{
		if (GetComponent<BoxCollider>() != null && GetComponent<BoxCollider>().enabled) {
			gameObject.tag = "touchable";
		}
	}
	
	public void stopListening()
	{
		gameObject.tag = "Untagged";
	}
	
	void doTouchUp()
	{
		if (gameObject.tag != "touchable") {
			return;
		}
		BBInlineImage inlineImage = GetComponent<BBInlineImage>();
		GameObject bigImage = (GameObject) Instantiate(fullScreenImagePrefab);
		BBFullScreenImage fullScreenImage = bigImage.GetComponent<BBFullScreenImage>();
		fullScreenImage.resourceDirectory = inlineImage.resourceDirectory;
		fullScreenImage.imageName = inlineImage.imageName;
		fullScreenImage.image.listedImageSize = inlineImage.listedImageSize;
		fullScreenImage.showImage();
	}
}
