/*
 * Loads scenes through the "BBSceneLoader" object's fadeAndloadScene message when that object
 * exists, and otherwise calls Application.LoadLevel directly without a fade. Loading "mainMenu" by
 * name switches the loader to numbered scene 1. Numbered loads set the loader's numbered flag and
 * scene number, then send an empty scene name.
 */
using UnityEngine;

public class BBSceneLoadController : MonoBehaviour
{
	public GameObject backgroundLoader;
	public virtual void loadLevelInBackground( string sceneToLoad ){
		
		backgroundLoader = GameObject.Find("BBSceneLoader");

		if( backgroundLoader == null){
			Debug.Log("CANNOT FIND LOAD FADER! JUST LOADING WITH NO FADE");
			Application.LoadLevel(sceneToLoad);
			return;
		}


		

		//for google play review, no numbered gtaphics going into the main bundle.
		if( sceneToLoad == "mainMenu" || sceneToLoad == "MainMenu")
		{
			BBSceneLoader script = (BBSceneLoader)backgroundLoader.GetComponent(typeof(BBSceneLoader));
		    
		    if (script != null)
		    {
		    	// Only set when the loader carries a BBSceneLoader component; otherwise the named
		    	// load goes through unchanged.
		    	script.loadNumberedScene = true;
		    	script.sceneNumber = 1;
		    }

		}
		
		// DontRequireReceiver means nothing fails if no component handles the message.
		backgroundLoader.SendMessage("fadeAndloadScene", sceneToLoad, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void loadLevelInBackground( int sceneToLoadNumber ){
		
		backgroundLoader = GameObject.Find("BBSceneLoader");

		if( backgroundLoader == null){
			Debug.Log("CANNOT FIND LOAD FADER! JUST LOADING WITH NO FADE");
			Application.LoadLevel(sceneToLoadNumber);
			return;
		}

		
		BBSceneLoader script = (BBSceneLoader)backgroundLoader.GetComponent(typeof(BBSceneLoader));
		
		if (script != null)
		{
			script.loadNumberedScene = true;
			script.sceneNumber = sceneToLoadNumber;
		}
		
		
		// The scene comes from sceneNumber set above, so the name sent is empty.
		backgroundLoader.SendMessage("fadeAndloadScene", string.Empty, SendMessageOptions.DontRequireReceiver);
	}
	

}
