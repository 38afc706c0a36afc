using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The desktop build is the Steam build: its inspector turns Steam on, and the Steam start-up runs
	/// once the persistent controllers exist (the store's language, then the stats).
	/// </summary>
	static partial void addSceneControl(GameObject control)
	{
		Component steam = control.GetComponent(typeof(BBGameController).Assembly.GetType("BBSteamController"));
		steam.GetType().GetField("steamIsAvailable").SetValue(steam, true);
		control.AddComponent<SteamStartup>();
	}
}
