/*
 * Loads the scene named in nextSceneName only once the "OBBFileLoadCheck" resource can be loaded.
 * If it loads at once, or the app is not on Android, the scene loads after loadDelay seconds. On
 * Android the expansion file path is checked first, and a coroutine then polls for the resource.
 * When the expansion path is null, no scene load is ever started.
 */
using UnityEngine;
using System.Collections;

public class BBPreLoadScene : MonoBehaviour
{
    /// <summary>
	/// 読み込みたいシーン名
	/// </summary>
	public string nextSceneName = "loadScene";
	public float loadDelay = 0.1f;

	/* ここから下は変更不要 */

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
		if (Resources.Load("OBBFileLoadCheck") != null) 
		{
			// Invoke looks the method up by its string name, so renaming initLoadScene silently
			// breaks this call.
			Invoke("initLoadScene", loadDelay);
		} 
		else 
		{
			if (!GooglePlayDownloader.RunningOnAndroid()) 
			{
				Invoke("initLoadScene", loadDelay);
			} 
			else 
			{
				string expPath = GooglePlayDownloader.GetExpansionFilePath ();
				Debug.Log ("Checking for OBB file");
				if (expPath == null) 
				{
					Debug.Log ("External storage is not available!");
				} 
				else 
				{
					Debug.Log ("mainPath = expPath");
					string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
					if (mainPath == null) 
					{
						Debug.Log ("mainPath == null");
						GooglePlayDownloader.FetchOBB ();
					}
					// The polling starts whether or not FetchOBB was called above.
					StartCoroutine (CoroutineLoadLevel ());
				}
			}
		}
    }
	
	/// <summary>
	/// シーンをロード
	/// </summary>
	public void initLoadScene()
    {
        Debug.Log("LoadScene");
        Application.LoadLevel(nextSceneName);
    }

	/// <summary>
	/// シーンをロードのコルーチン
	/// </summary>
	protected IEnumerator CoroutineLoadLevel()
	{
		Debug.Log ("CoroutineLoadLevel");
		bool testResourceLoaded = false;
		// There is no attempt limit; it keeps polling every 0.5 seconds until the resource loads.
		while (!testResourceLoaded) 
		{
			Debug.Log ("Checking...");
			yield return new WaitForSeconds(0.5f);

			if (Resources.Load("OBBFileLoadCheck") != null)
			{
				testResourceLoaded = true;
			}
		}

		Debug.Log ("Loaded!");
		initLoadScene ();
	}

	void Update()
	{
	}
}
