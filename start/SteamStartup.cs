using UnityEngine;

/// <summary>
/// The Steam client's part on the persistent controller: BBSteamController starts Steam (the store's
/// language) before the achievements load and, once the store has sent the user's stats and
/// achievements (at once with the stand-in), merges them.
/// </summary>
public class SteamStartup : MonoBehaviour
{
	void Awake()
	{
		SendMessage("startupSteam");
	}

	void Start()
	{
		SendMessage("loadUserStats");
	}
}
