using UnityEngine;

/// <summary>
/// Lives on the GameObject "BBSceneLoader"; loads a scene by number when loadNumberedScene is set,
/// otherwise by name.
/// </summary>
public class BBSceneLoader : MonoBehaviour
{
	public bool loadNumberedScene;
	public int sceneNumber;

	public void fadeAndloadScene(string sceneName)
	{
		if (loadNumberedScene)
		{
			loadNumberedScene = false;
			Application.LoadLevel(sceneNumber);
			return;
		}
		Application.LoadLevel(sceneName);
	}
}
