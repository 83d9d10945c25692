// Stand-in for Steamworks.NET and its SteamManager, written for this project. Steam is the game's
// ownership check and no Steam client is here, so SteamManager.Initialized is always false, as a
// licence server that refuses. SteamUserStats keeps the achievements set on it so that a caller can
// read them back; SteamApps.GetCurrentGameLanguage returns the language setting below.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return false; } }
}

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		public static bool SetAchievement(string name) { achieved.Add(name); return true; }

		public static bool ClearAchievement(string name) { achieved.Remove(name); return true; }

		public static bool GetAchievement(string name, out bool isAchieved)
		{
			isAchieved = achieved.Contains(name);
			return true;
		}

		public static bool StoreStats() { return true; }

		/// <summary>No display names are kept here: every attribute reads as empty.</summary>
		public static string GetAchievementDisplayAttribute(string name, string key) { return ""; }
	}

	public static class SteamApps
	{
		/// <summary>The language the Steam client would report ("english", "japanese", "schinese", ...).</summary>
		public static string Language = "english";

		public static string GetCurrentGameLanguage() { return Language; }
	}
}
