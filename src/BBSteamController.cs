/*
 * Syncs the game's stats and achievements with Steam through Steamworks, using a controller found
 * in the scene. Other code must set steamIsAvailable; until then startupSteam, statDidIncrement,
 * gainAchievement and loadUserStats do nothing. startupSteam maps the Steam game language to a
 * config language code once, then requests the current stats. loadUserStats reconciles
 * achievements in both directions. Each successful stat or achievement set is followed by
 * StoreStats, so it is uploaded right away.
 */
using Steamworks;

using UnityEngine;
using System.Collections.Generic;

class BBSteamController : MonoBehaviour
{
	bool statsNeedToBeStored = false;
		
	/// <summary>
	/// Only stat IDs in this list are sent to Steam; while the list is empty, statDidIncrement
	/// sends nothing.
	/// </summary>
	List<string> allStatIds = new List<string>();
	
	private static BBSteamController sharedInstance = null;
	public static BBSteamController instance
	{
		// always looks for the instance in the scene rather than relying on Awake()
		get
		{
			// The first controller found is cached. If none is found, null is returned and the
			// scene is searched again on the next access.
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(BBSteamController)) as BBSteamController;
				if (sharedInstance == null)
				{
					Debug.Log("Could not locate a BBSteamController object. You have to have exactly one BBSteamController in the scene.");
					return null;
				}
			}

			return sharedInstance;
		}
	}
	
	public bool steamIsAvailable = false;

	
	public void startupSteam ()
	{

		Debug.Log("[STEAM] startupSteam");
        if (!steamIsAvailable)
		{
            Debug.Log("[STEAM] steam is not logged in");
			return;
		}

        setSteamLanguage();

        Debug.Log("[STEAM] RequestCurrentStats: " + SteamUserStats.RequestCurrentStats());
		return;
	}
    
    public void setSteamLanguage ()
    {
        // The flag means the Steam language is applied only once. Later launches keep whatever
        // language is configured by then.
        if (PlayerPrefs.GetInt("SteamLanguageHasBeenSet", 0) == 1)
        {
            return;
        }
        
        string language = SteamApps.GetCurrentGameLanguage();
        Debug.Log("[STEAM] Current Language: " + language);
        Debug.Log("[STEAM] Available Languages: " + SteamApps.GetAvailableGameLanguages());

        PlayerPrefs.SetInt("SteamLanguageHasBeenSet", 1);
        
        // For example, "german" gives "de". Any other name, including "english" or an unknown one,
        // falls back to "en".
        if (language == "french")
        {
            BBConfigManager.instance.changeLanguage("fr");
        }
        else if (language == "spanish")
        {
            BBConfigManager.instance.changeLanguage("es");
        }
        else if (language == "italian")
        {
            BBConfigManager.instance.changeLanguage("it");
        }
        else if (language == "german")
        {
            BBConfigManager.instance.changeLanguage("de");
        }
        else
        {
            BBConfigManager.instance.changeLanguage("en");
        }
    }
    
    public void statDidIncrement (string statID, int newTotal)
    {
        if (!steamIsAvailable)
        {
            return;
        }
        if (allStatIds.Count == 0)
        {
            return;
        }
        if (!allStatIds.Contains(statID))
        {
            return;
        }

        Debug.Log("[STEAM] incrementStat: " + statID);

        // SetStat writes newTotal as the absolute value, not as a delta, so a newTotal of 7 sets
        // the stat to 7.
        if (SteamUserStats.SetStat(statID, newTotal))
        {
            Debug.Log("[STEAM] stat incremented successfully");
            
            storeStats();
        }
        else
        {
            Debug.Log("[STEAM] stat failed");
        }
    }
	
	public static bool hasGainedSteamAchievement (string achievementID)
	{
		bool isAchieved = false;
        bool bSuccessState = SteamUserStats.GetAchievement(achievementID, out isAchieved);
        // Only the out value is returned, so a failed GetAchievement call reads as not achieved.
        return isAchieved;
	}
	
	public static void gainAchievement (string achievementID)
	{
		// Going through instance lets static callers reach the controller. A missing controller or
		// unavailable Steam makes the call a no-op.
		if (instance == null || !instance.steamIsAvailable)
		{
			return;
		}
        
        Debug.Log("[STEAM] gain steam achievement: " + achievementID);
        
        if (SteamUserStats.SetAchievement(achievementID))
        {
            Debug.Log("[STEAM] achievement gained successfully");
            
            storeStats();
        }
        else
        {
            Debug.Log("[STEAM] achievement failed");
        }
	}
	
	public static void storeStats ()
	{
        // steamIsAvailable is not checked here; the gating happens in the callers.
        if (SteamUserStats.StoreStats())
        {
            Debug.Log("[STEAM] stats stored successfully");
        }
        else
        {
            Debug.Log("[STEAM] store stats failed");
        }
	}
	
	public void loadUserStats ()
	{
		Debug.Log("LOAD USER STATS");

		if (!steamIsAvailable)
		{
			return;
		}

		if (BBGameController.instance.book == null)
		{
			BBGameController.loadMainBook();
		}
		
		Debug.Log("Received stats and achievements from Steam: " + BBAchievementController.instance.itemAchievements.Count);
		
		BBAchievementController.instance.downloadSteamAchievements();

		List<string> achievementIDsToUpload = new List<string>();

		for (int itemIndex = 0; itemIndex < BBAchievementController.instance.itemAchievements.Count; itemIndex++)
		{
			bool achievementIsUnlocked = false;
			// The gameID string serves both as the Steam achievement name and as the key into
			// allItemsCollected.
			string steamAchievementID = BBAchievementController.instance.itemAchievements[itemIndex].gameID.ToString();

			bool bSuccessState = SteamUserStats.GetAchievement(steamAchievementID, out achievementIsUnlocked);
			if (bSuccessState)
			{
				if (achievementIsUnlocked == true)
				{
					// Unlocked on Steam: the achievement is granted locally without notice and
					// collected for updateSteamAchievements.
					BBAchievementController.instance.gainAchievementSilently(steamAchievementID);
					
					achievementIDsToUpload.Add(steamAchievementID);
				}
				else
				{
					// Locked on Steam but collected locally: a count of 1 pushes it to Steam,
					// while a count of 0 or a missing key leaves it locked.
					if (BBAchievementController.instance.allItemsCollected.ContainsKey(steamAchievementID) && BBSystemHelper.intFromHashObject(BBAchievementController.instance.allItemsCollected[steamAchievementID]) > 0)
					{
						BBSteamController.gainAchievement(steamAchievementID);
					}
				}

			}
			else
			{
				// A failed lookup changes neither side; the loop goes on with the next
				// achievement.
				Debug.LogWarning ("SteamUserStats.GetAchievement failed for Achievement " + steamAchievementID + "\nIs it registered in the Steam Partner site?");
			}

		}

		// Runs once after the loop, even when no achievement was unlocked and the list is empty.
		BBAchievementController.instance.updateSteamAchievements(achievementIDsToUpload);
		
		return;
	}
}
