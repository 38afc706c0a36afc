/*
 * Downloads a JSON config and picks this app's entry, or the "default" entry when the app key is
 * absent. If that entry allows showing, it passes an image URL to webTexture and a link URL to the
 * buttons, and adds the link and review URLs to BBConfigManager's game config. The download runs
 * as a coroutine started in Start, and the tab slides out only when webTextureDidFinish reports
 * that the image has loaded.
 */
using UnityEngine;
using System.Collections;

public class BBCrossPromoTab : MonoBehaviour 
{
	public bool topEdge = false;
	
	public GameObject webTexture;
	public GameObject button;
	public GameObject secondaryButton;
	
	public string webConfigURL = "http://promo-config.example/crossPromo/webConfigAndroidUnity.json";
	public string webConfigAppKey = "default";

	private string defaultKey = "default";

	
	//the amount of time the lerp goes in seconds
	public float time = 0.25f;
	//the distance to lerp
	public float movementDistance = -126;
	
	// Use this for initialization
	void Awake () 
	{
		
		
	}
	
	// Use this for initialization
	void Start () 
	{

		defaultKey += BBConfigManager.platformConfigKey(); 

		StartCoroutine(doWebLoad(webConfigURL));

	}
	
	private System.Collections.IEnumerator doWebLoad( string url )
	{
		Debug.Log("#!#!#!#!#! checking marketplace key:" + defaultKey + " " + url);

		yield return new WaitForSeconds(0.01f);
		
		// The tick count makes every request URL unique, so a cached copy of the config is not
		// reused.
		WWW www = new WWW(url + "?p=" + System.DateTime.UtcNow.Ticks); 
		yield return www;
		
		// On a network error nothing is set, so the tab stays where it is.
		if(www.error != null)
		{
			Debug.Log("Error loading cross promo" + www.error);
			yield break;
		}
		
		
		string rawJSON = www.text;
		
		// Assumes the decoded top-level JSON is an object.
		BBHashTable newConfigTable = (BBHashTable)BBJSONParser.JsonDecode(rawJSON);
		BBHashTable newGameConfigs = new BBHashTable();
		
		string language = PlayerPrefs.GetString("au.com.privivel.language", "en");
		string textureUrlKey = "tabImageURL";
		// A language such as "fr" gives the key "tabImageURLfr", with no separator.
		if(language != "en")
		{
			textureUrlKey = "tabImageURL" + language;
		}
		
		
		// Entries without this app's key fall back to the "default" entry, which is handled the
		// same way.
		if(newConfigTable.ContainsKey(webConfigAppKey))
		{
			
			BBHashTable bundleConfig = newConfigTable[webConfigAppKey] as BBHashTable;
			
			// NO then the tab does not slide out
			if((bundleConfig["doShow"] as string) != "YES")
			{
				// Any doShow other than exactly "YES" stops here, before any texture or link is
				// set.
				yield break;
			}
			
			if(bundleConfig.ContainsKey(textureUrlKey))
			{
				webTexture.SendMessage("setTextureURL", modifiedTextureURL(bundleConfig[textureUrlKey] as string));
			}
			else
			{
				webTexture.SendMessage("setTextureURL", modifiedTextureURL(bundleConfig["tabImageURL"] as string));
			}
			
			button.SendMessage("setExternalURL", externalURL(bundleConfig));
			
			if(secondaryButton != null)
			{
				secondaryButton.SendMessage("setExternalURL", externalURL(bundleConfig));
			}
			
			newGameConfigs["crossPromoURL"] = externalURL(bundleConfig);
			newGameConfigs["crossPromoReviewURL"] = reviewURL(bundleConfig); 
			// Publishes the link and review URLs under the keys crossPromoURL and
			// crossPromoReviewURL.
			BBConfigManager.instance.addGameConfigEntries(newGameConfigs);
			
		}
		else
		{
			// load in the default config values

			BBHashTable bundleConfig = newConfigTable["default"] as BBHashTable;
			
			// NO then the tab does not slide out
			if((bundleConfig["doShow"] as string) != "YES")
			{
				yield break;
			}
			
			if(bundleConfig.ContainsKey(textureUrlKey))
			{
				webTexture.SendMessage("setTextureURL", modifiedTextureURL(bundleConfig[textureUrlKey] as string));
			}
			else
			{
				webTexture.SendMessage("setTextureURL", modifiedTextureURL(bundleConfig["tabImageURL"] as string));
			}
			
			button.SendMessage("setExternalURL", externalURL(bundleConfig));
			
			if(secondaryButton != null)
			{
				secondaryButton.SendMessage("setExternalURL", externalURL(bundleConfig));		
			}
			
			newGameConfigs["crossPromoURL"] = externalURL(bundleConfig);
			newGameConfigs["crossPromoReviewURL"] = reviewURL(bundleConfig); 
			
			
			BBConfigManager.instance.addGameConfigEntries(newGameConfigs);
		}
		
		
	}

	public string externalURL( BBHashTable bundleConfig )
	{
		
		// The key is "tabLinkURL_" plus the platform key. A non-English language first tries that
		// key with the language code appended directly, then falls back to the plain key.
		string linkURLKey = "tabLinkURL" + "_" + BBConfigManager.platformConfigKey();
		
		string language = PlayerPrefs.GetString("au.com.privivel.language", "en");
		if(language != "en" && bundleConfig.ContainsKey(linkURLKey + language))
		{
			return bundleConfig[linkURLKey + language] as string;	
		}
		
		return bundleConfig[linkURLKey] as string; 
	}
	
	public string reviewURL( BBHashTable bundleConfig )
	{
		// maybe we have platform specific
		string reviewLinkKey = "reviewLink" + "_" + BBConfigManager.platformConfigKey();

		// Review links have only a platform variant and no language variant.
		return bundleConfig[reviewLinkKey] as string; 
	}
	
	public string modifiedTextureURL( string sourceURL )
	{
		// Replace changes every ".png" in the URL, not only the extension, and inserts an escaped
		// suffix that differs for HD atlases.
		if(BBOrientationController.instance.HDAtlases)
		{
			return sourceURL.Replace(".png", "%402x%7Eipad.png");
		}
		else
		{
			return sourceURL.Replace(".png", "%7Eipad.png");
		}
	}
	
	//lerps the tab out 
	public void slideOut()
	{
	    // Start and end are captured once, so the callback moves the tab from its current position
	    // by movementDistance along x. Calling slideOut again moves the tab further.
	    Vector3 startLerp = transform.localPosition;
	    Vector3 endLerp = transform.localPosition;
	    endLerp.x += movementDistance;
	    BBAnimationHelper.lerpMe(this, time, (float lerpValue) => {
	      transform.localPosition = Vector3.Lerp(startLerp, endLerp, lerpValue);  
	    } );
	}

	/// <summary>
	/// Sent by a BBWebTexture whose completionDelegate is this object, after its image loads.
	/// </summary>
	public void webTextureDidFinish()
	{
		slideOut();
	}
}
