using UnityEngine;

/// <summary>
/// The Steam client's part on the persistent controller: BBSteamController starts Steam and, once the
/// store has sent the user's stats and achievements (at once with the stand-in), merges them.
/// </summary>
public class SteamStartup : MonoBehaviour
{
	void Start()
	{
		SendMessage("startupSteam");
		SendMessage("loadUserStats");
	}
}
