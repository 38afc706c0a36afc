/*
 * Hands out BBInlineImage objects and caches them by image name. imageWithName strips image
 * extensions from the name, returns a cached image when there is one, and otherwise takes the next
 * instance from nextImage, fills in its name and size from the book, loads it and caches it.
 * nextImage instantiates a masked or unmasked prefab per the "maskImages" setting when the list
 * runs out. clearCache destroys every instance and resets the list, the map, the index and
 * BBResourceLoader's shared texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BBLayoutImageManager : MonoBehaviour
{

	public GameObject maskedImagePrefab;
	public GameObject nonMaskedImagePrefab;

	public BBHashTable imageMeta;

	bool doMaskImages;
	public String extension = "~ipad";
	public bool forceExtension = false;
	public float maxImageWidth;
	public float maxImageHeight;
	public float defaultImageWidth = 768f;
	public float defaultImageHeight = 1024f;

	/// <summary>
	/// Keyed by the extension-free name, so "map.png" and "map.jpg" share one entry.
	/// </summary>
	BBHashTable imageMap = new BBHashTable();  
	List<BBInlineImage> allImages = new List<BBInlineImage>();
	/// <summary>
	/// Counts images handed out since the last clearCache; only clearCache sets it back to 0.
	/// </summary>
	int imageIndex = 0;
		
	void Start()
	{
		maxImageWidth = BBConfigManager.instance.floatForKey("unityInlineImageMaxWidth");
		maxImageHeight = BBConfigManager.instance.floatForKey("unityInlineImageMaxHeight");
		doMaskImages = BBConfigManager.instance.boolForKey("maskImages");
	}

	public void placeSpacerImage(Vector3 position)
	{
		return;
	}

	public BBInlineImage imageForRecord(BBHashTable record)
	{
		return imageWithName(record["value"] as string);
	}
	
	public BBInlineImage imageWithName(string imageName)
	{	
		// Replace strips each extension wherever it appears, e.g. "map.jpeg" becomes "map".
		string cleanName = imageName.Replace(".png", string.Empty).Replace(".jpg", string.Empty).Replace(".jpeg", string.Empty);		
		BBInlineImage cachedImage = imageMap[cleanName] as BBInlineImage;
		if (cachedImage != null) {
			return cachedImage;
		}
		cachedImage = nextImage();
		cachedImage.imageName = cleanName;
		cachedImage.listedImageSize = BBGameController.instance.book.imageSizeForKey(cleanName);
		// Name and size are set first because loadTexture reads both.
		cachedImage.loadTexture();
		imageMap[cleanName] = cachedImage;
		return cachedImage;
	}

	/// <summary>
	/// A new instance is made once the index reaches the list size, rereading the mask setting at
	/// that moment.
	/// </summary>
	public BBInlineImage nextImage()
	{
		if (allImages.Count <= imageIndex) {
			//lazy update the setting
			doMaskImages = BBConfigManager.instance.boolForKey("maskImages");
			
			GameObject instance;
			if (doMaskImages) {
				instance = (GameObject) Instantiate(maskedImagePrefab);
			} else {
				instance = (GameObject) Instantiate(nonMaskedImagePrefab);
			}
			BBInlineImage thisImage = (BBInlineImage) instance.GetComponent(typeof(BBInlineImage));
			// Named by position, e.g. the first becomes "InlineImage0".
			instance.name = "InlineImage" + allImages.Count;
			allImages.Add(thisImage);
		}
		
		BBInlineImage nextImage = allImages[imageIndex];
		nextImage.gameObject.SetActive(true);
		imageIndex ++;
		return nextImage;
	}

	public void clearCache()
	{
		foreach(BBInlineImage im in allImages) {
			// Sent before Destroy so listeners can detach; objects without a receiver raise no
			// error.
			im.gameObject.SendMessage ("stopListening", SendMessageOptions.DontRequireReceiver);
			Destroy(im.gameObject);
		}
		allImages.Clear ();
		imageMap.Clear();
		// empty the cache.
		imageIndex = 0;		
		BBResourceLoader.resetSharedTexture();
	}

}
