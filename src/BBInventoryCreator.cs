/*
 * Waits for the "BBShowInventory" notification, then instantiates the landscape or portrait
 * inventory prefab to match the screen shape and destroys itself, so it responds only once.
 */
using UnityEngine;

public class BBInventoryCreator : MonoBehaviour {
public GameObject landscapePrefab;
public GameObject portraitPrefab;
	
	// Use this for initialization
	void Start ()
	{
		BBNotificationServer.instance.addObserver( gameObject, "BBShowInventory" );
		
	}
	
	void BBShowInventory()
	{
		// A square screen counts as portrait.
		if(BBGameScreen.Height() < BBGameScreen.Width())
		{
			Instantiate(landscapePrefab);
		}else{
			Instantiate(portraitPrefab);
		}
		
		Destroy(gameObject);
	}
}
