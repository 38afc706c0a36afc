/*
 * Sizes and shows one inline picture on a renderer and decides whether it can be tapped to zoom.
 * loadTexture picks the file name, hands it and the renderer's material to
 * BBResourceLoader.findFullRezImage, then setSize fits listedImageSize within the orientation
 * controller's limits and the screen width. The result scales both the renderer and the
 * BoxCollider, and checkBigifyStatus then turns the collider on or off from config. imageName and
 * listedImageSize must be set before loadTexture runs; showAtStart makes Start call it.
 */
using UnityEngine;
using System;

public class BBInlineImage : MonoBehaviour
{

	public Vector2 listedImageSize;
	public float finalWidth;
	public float finalHeight;
	public bool showAtStart = false;

	public Renderer imageRenderer;
	public string fullRezImageName;
	public string resourceDirectory = string.Empty;
	public string imageName = string.Empty;

	public string placeholderName = "placeholder";
	
	public float maxWidth = 300;
	public float maxHeight = 500;

	void Start()
	{
		if (showAtStart) {
			loadTexture();
		}
	}
	
	public void clearImage()
	{
		return;
	}
	
	/// <summary>
	/// The collider goes off when zooming is disabled or imageName equals a piece of the
	/// comma-separated exception list exactly; otherwise it goes on.
	/// </summary>
	public void checkBigifyStatus() {
		if (!BBConfigManager.instance.boolForKey("allow image zooming")) {
			if (GetComponent<BoxCollider>() != null) {
				GetComponent<BoxCollider>().enabled = false;
			}
			return;
		}
		string exceptionList = BBConfigManager.instance.stringForKey("image zoom exception list");
		if (exceptionList != null) {
			// ","[0] is the char ',', so "a,b" yields "a" and "b".
			string[] pieces = exceptionList.Split(","[0]);
			foreach(string p in pieces) {
				if (p == imageName) {
					if (GetComponent<BoxCollider>() != null) {
						GetComponent<BoxCollider>().enabled = false;
					}
					return;
				}
			}	
		}
		if (GetComponent<BoxCollider>() != null) {
			GetComponent<BoxCollider>().enabled = true;
		}
	}

	public void loadTexture()
	{
		string fName = imageName;
		if (PlayerPrefs.GetInt("BBSkinMode", 0) == 1) {
			// In skin mode 1 every "_col" is dropped, e.g. "map_col" loads "map".
			fName = imageName.Replace("_col","");
		}
		fullRezImageName = fName;
		
		BBResourceLoader.findFullRezImage(this, fName, imageRenderer.material, 0.2f);
						
		// Must run before the two scale lines, which read finalWidth and finalHeight.
		setSize();
		
		imageRenderer.gameObject.transform.localScale = new Vector3(finalWidth, finalHeight, 1);
		var b = gameObject.GetComponent<BoxCollider>();
		if (b != null) {
			b.size = new Vector3(finalWidth, finalHeight, 1);
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
		checkBigifyStatus();
	}
	
	/// <summary>
	/// Replaces maxWidth and maxHeight with the orientation controller's limits on every call, so
	/// their field values only last until the first load.
	/// </summary>
	private void setSize()
	{
		maxHeight = BBOrientationController.instance.maxInlineImageHeight;
		maxWidth = BBOrientationController.instance.maxInlineImageWidth;
		
		Debug.Log("SET SIZE:"+ listedImageSize.x + "," + listedImageSize.y);
		finalWidth = listedImageSize.x;
		finalHeight = listedImageSize.y;
		
		// Only an image strictly below both limits keeps its listed size; one that equals a limit
		// gets scale 1 on that side.
		if(finalWidth < maxWidth && finalHeight < maxHeight) return;
		
		float scale = maxHeight/finalHeight;
		
		// The tighter of the two limits sets the scale, e.g. 600x400 with maxWidth 300 becomes
		// 300x200, and 380x320 within 400x300 becomes 356x300.
		if(maxWidth / finalWidth < scale) {
			scale = maxWidth / finalWidth;
		}
		
		finalWidth *= scale;
		finalHeight *= scale;
		
		// A second fit against the screen, e.g. 300 wide on a 250-wide screen scales by 250/300 to
		// width 250.
		if (finalWidth > BBGameScreen.Width()) {
			scale = BBGameScreen.Width() / finalWidth;
			finalWidth *= scale;
			finalHeight *= scale;
		}
		
	}
	
}
