using UnityEngine;

/// <summary>
/// A menu button's scene change, as the scene's navigation would do it: on click the scene loads
/// through the game's BBSceneLoadController.
/// </summary>
public class SceneButton : MonoBehaviour
{
	public string scene;

	void OnClick()
	{
		BBSceneLoadController loader = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		loader.loadLevelInBackground(scene);
	}
}
