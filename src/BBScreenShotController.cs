/*
 * Finds the single scene instance on first access and logs if none exists, returning null. Start
 * resets all three flags to false, overriding any values set in the inspector.
 */
using UnityEngine;
public class BBScreenShotController : MonoBehaviour {
	static BBScreenShotController sharedInstance=null;
	public static BBScreenShotController instance {
		get {
			if (sharedInstance==null) {
				sharedInstance=FindObjectOfType(typeof(BBScreenShotController)) as BBScreenShotController;
				if (sharedInstance==null) {
					Debug.Log("Could not locate a BBScreenShotController object. You have to have exactly one BBScreenShotController in the scene.");
				}
			}
			
			return sharedInstance;
		}
	}
	public bool showAllAchievements=false;
	public bool showRandomAchievements=false;
	public bool pauseCombat=false;
	void Start() {
		showAllAchievements=false;
		showRandomAchievements=false;
		pauseCombat=false;
	}
}
