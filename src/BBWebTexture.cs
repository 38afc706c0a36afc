/*
 * Loads an image into this object's UITexture, preferring a PNG copy cached under
 * persistentDataPath/promoCache. setTextureURL or loadTexture derives the cache name from the URL,
 * then a coroutine fetches either the cached file or the remote URL. A successful load sets the
 * texture, notifies completionDelegate and rewrites the cache; a failed load deletes any cached
 * file. The spinner is destroyed in both cases.
 */
using UnityEngine;
using System.Collections;
using System;

public class BBWebTexture : MonoBehaviour 
{
	public string textureName;

	public GameObject spinner;
	public GameObject completionDelegate;
	public string defaultURL = 
"http://promo-cdn.example/crossPromo/images/GA1WebIcon.jpeg";
	
	public void setTextureURL( string newURL)
	{
		defaultURL = newURL;
		
		loadTexture(defaultURL);
	}
	
	//loads the texture at the provided URL
	public void loadTexture(string url )
	{
		string[] parts = url.Split( "/"[0]);
		// The name comes from the last two path segments, so "a/b/icon.png" gives "b_icon.png".
		// The URL needs at least one slash.
		textureName = parts[parts.Length-2] + "_" + parts[parts.Length-1];
		textureName = WWW.UnEscapeURL(textureName);
		// Unescaping can produce slashes again, so they are flattened to keep the name a single
		// file.
		textureName = textureName.Replace('/', '_').Replace('\\', '_');
		StartCoroutine(doWebload(url));
	}
	
	private System.Collections.IEnumerator doWebload( string url )
	{
		// try and find this texture at the local cache
		if(System.IO.File.Exists(Application.persistentDataPath + "/promoCache/" + textureName + ".png" ))
		{
			Debug.Log("load cached version: " + textureName);
			url = "file://" + Application.persistentDataPath + "/promoCache/" + textureName + ".png";
		}
		Debug.Log("no cached version, loading: " + url);
		
	    WWW www = new WWW(url + "?p=" + System.DateTime.UtcNow.Ticks); 
		yield return www;

		if(www.error == null)
		{
			UITexture myTexture = GetComponent<UITexture>();
			myTexture.mainTexture = www.texture;
			myTexture.mainTexture.wrapMode = TextureWrapMode.Clamp;
			completionDelegate.SendMessage("webTextureDidFinish", SendMessageOptions.DontRequireReceiver);
			// Runs after notifying the delegate. The file is always PNG-encoded, even when the
			// name already ends in another extension before ".png".
			cacheTextureToDisk();
		}
		else
		{
			Debug.Log("load error: " + www.error);
			if(System.IO.File.Exists(Application.persistentDataPath + "/promoCache/" + textureName + ".png"))
			{
				// Removing the cached file on error stops a failing copy from being chosen on the
				// next load.
				System.IO.File.Delete(Application.persistentDataPath + "/promoCache/" + textureName + ".png");
			}
		}
		
		// remove the spinner if it is still around
		Destroy(spinner);
		spinner = null;


    }
	
	//caches the png to /Application.persistentDataPath/promoCache/
	public void cacheTextureToDisk()
	{
	   if(!System.IO.Directory.Exists(Application.persistentDataPath + "/promoCache"))
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/promoCache");
		}

		UITexture myTexture = GetComponent<UITexture>();		
		Texture2D textureToCache = myTexture.mainTexture as Texture2D;
		
		Debug.Log("Cache file: " + textureName);
		
		// FileMode.Create overwrites any earlier copy with the same name.
		System.IO.FileStream file = new System.IO.FileStream( Application.persistentDataPath + "/promoCache/" + textureName + ".png", System.IO.FileMode.Create); 
		System.IO.BinaryWriter binary = new System.IO.BinaryWriter(file); 
	    binary.Write(textureToCache.EncodeToPNG());
		binary.Close();
		file.Close();
		
	}
	
	
	
	

	
	
}
