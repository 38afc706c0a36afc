/*
 * Persists across scene loads and, on Awake, Start, each Update and each gizmo draw, scans the
 * active GameObjects and logs any with a missing script, which appears as a null component.
 */
using UnityEngine;
 
public class BBMissingScriptFinder : MonoBehaviour{
 
	void Awake() {
		DontDestroyOnLoad(gameObject);
	    findAllMissing();
	}

	void Start() {
		findAllMissing();
	}
	
	void Update() {
	    findAllMissing();
	}
	
	void OnDrawGizmos() {
	    findAllMissing();
	}
	
	void findAllMissing() {
		Debug.Log("running....");
	    Object[] sceneObjects = FindObjectsOfType(typeof(GameObject));
	    foreach (GameObject gameObj in sceneObjects)
	    {
	        Component[] components = gameObj.GetComponents<Component>();
	 
	        for(int i = 0; i < components.Length; i++)
	        {
	            if(components[i] == null)
	            {
	                Debug.Log(gameObj.name + " has an empty script attached");
	            }
	        }    
	    }
	}
}
