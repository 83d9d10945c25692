/*
 * Wraps Steamworks user stats for a fixed set of Achievement values, passing each enum name as the
 * Steam API name. A lazily created singleton component unlocks, clears or queries achievements.
 * The one-argument SetAchievement unlocks through the two-argument overload and then calls
 * StoreStats, which the existing comments say is needed before the unlock takes effect. Code that
 * runs often can call the two-argument form and store later. Initialized simply mirrors
 * SteamManager's state.
 */
using Steamworks;
using UnityEngine;

public class AchievementManager : MonoBehaviour {

    public static AchievementManager Instance {
        get {
            if (instance == null) {
                // When no instance is assigned, the first read of Instance creates a new
                // GameObject carrying this component, and later reads return that same component.
                instance = new GameObject("AchievementManager").AddComponent<AchievementManager>();
            }
            return instance;
        }
    }
    private static AchievementManager instance;

    public static bool Initialized {
        get { return SteamManager.Initialized; }
    }

	/// <summary>
	/// Achievement取得(storeStats
	/// </summary>
    public bool SetAchievement(Achievement achievement) {
        // 場合によっては何度も呼び出される場所に書いてこの呼び出しを使わない方が良いです
        if (SetAchievement(achievement, true)) {
            // StoreStatsを実行して取得したAchievementをSteam側に知らせて実績を有効化する
            // SetAchievementを呼び出しただけだと実績が有効化されないのでStoreStatsまで呼び出してください
            SteamUserStats.StoreStats();
            return true;
        } else {
            return false;
        }
    }

	/// <summary>
	/// Achievement取得(storeStatsせず
	/// </summary>
    public bool SetAchievement(Achievement achievement, bool showStoreOverRay) {
        // Each of the eight listed values goes to SteamUserStats.SetAchievement under its enum
        // name, and Steam's result is returned; any other value returns false without calling
        // Steam.
        switch (achievement) {
            case Achievement.ACH_PLAY_START:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_PLAY_NORMALEND:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_PLAY_TRUEEND:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_MAKE_ALLSWEETS:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_PARAM_LEVELMAX:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_READ_SCENARIOALL:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_BUY_ALLITEM:
                return SteamUserStats.SetAchievement(achievement.ToString());
            case Achievement.ACH_PLAY_EARLYFINISH:
                return SteamUserStats.SetAchievement(achievement.ToString());
			default:
                return false;
        }
    }

	/// <summary>
	/// 実績を初期化(テスト用）
	/// </summary>
	public bool ClearAchievementStart(){
		return SteamUserStats.ClearAchievement(Achievement.ACH_PLAY_START.ToString());
	}

	/// <summary>
	/// 実績を初期化(テスト用）
	/// </summary>
    public void ClearAchievementAll() {
        // Clears the same eight achievements that SetAchievement accepts. The result of each call
        // is discarded, and StoreStats is not called here.
        SteamUserStats.ClearAchievement(Achievement.ACH_PLAY_START.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_PLAY_NORMALEND.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_PLAY_TRUEEND.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_MAKE_ALLSWEETS.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_PARAM_LEVELMAX.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_READ_SCENARIOALL.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_BUY_ALLITEM.ToString());
        SteamUserStats.ClearAchievement(Achievement.ACH_PLAY_EARLYFINISH.ToString());
    }

	/// <summary>
	/// particularAchieve.displayNameなどの情報
	/// </summary>
    public string GetAchievementDisplayAttribute(string id, string key) {
        return SteamUserStats.GetAchievementDisplayAttribute(id, key);
        // 現在は使用していませんが各実績のDisplayNameやDescriptionを取得できます
    }
}
