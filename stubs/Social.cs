// Stand-in for UnityEngine.Social (Game Center) with IAchievement: achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		void ReportProgress(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
		}

		static Dictionary<string, double> reported = new Dictionary<string, double>();

		public static IAchievement CreateAchievement() { return new Achievement(); }

		/// <summary>
		/// Progress stays in this process's memory and the callback always gets true; Game Center
		/// can report failure.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reported[achievementID] = progress;
			if (callback != null) callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> list = new List<IAchievement>();
			foreach (KeyValuePair<string, double> pair in reported) list.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
			callback(list.ToArray());
		}
	}
}
