// Stand-in for Steamworks' SteamUserStats and SteamApps: achievements kept in memory, language from GAMEBOOK_STEAM_LANGUAGE;
// English and French, the languages whose books ship, are available.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static HashSet<string> achievements = new HashSet<string>();

		public static bool RequestCurrentStats() { return true; }
		public static bool SetStat(string name, int data) { return true; }
		public static bool GetAchievement(string name, out bool achieved) { achieved = achievements.Contains(name); return true; }
		public static bool SetAchievement(string name) { achievements.Add(name); return true; }
		public static bool ClearAchievement(string name) { achievements.Remove(name); return true; }
		public static bool StoreStats() { return true; }
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage() { return Environment.GetEnvironmentVariable("GAMEBOOK_STEAM_LANGUAGE") ?? "english"; }
		public static string GetAvailableGameLanguages() { return "english,french"; }
	}
}
