/*
 * Jumps straight to a fixed book section (combatSection) when touched. It loads the main book,
 * marks it as a non-game book, loads the character, changes section and loads the GamePage scene
 * in the background, unless no BBSceneLoadController is found.
 */
using UnityEngine;

public class GWShowCombatTute : MonoBehaviour 
{			
	public int combatSection = 741;
	
	void doTouchUp()
	{
		showCombatTute();
	}
	
    public void showCombatTute()
    {
        BBSceneLoadController	sceneManager = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
        
        if (sceneManager == null)
        {
            print("CANNOT FIND SCENE LOADER!!");
            return;
        }
        
        BBGameController.loadMainBook();
        BBGameController.instance.nonGameBook = true;
        
        BBGameController.instance.loadCharacter();
		BBGameController.instance.changeSection(combatSection);
        sceneManager.loadLevelInBackground("GamePage");
    }
}
