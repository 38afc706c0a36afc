using UnityEngine;

/// <summary>
/// The GamePage's bookmark controls, as the scene would wire them: place a bookmark at the current
/// section (within the allowance BBSaveGamesController keeps) and refresh the list, or go back to
/// the last bookmark placed.
/// </summary>
public class SceneBookmark : MonoBehaviour
{
	public bool loadsLast;

	void OnClick()
	{
		BBGameController game = BBGameController.instance;
		if (!loadsLast)
		{
			game.saveGameController.useNextBookmarkForCharacter(game.character, game.section.displayID);
			BBNotificationServer.instance.postNotification("BBUpdateBookmarks");
		}
		else if (game.hasPlacedBookmarks())
		{
			game.loadLastBookmark();
			BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
			loader.loadLevelInBackground("GamePage");
		}
	}
}
