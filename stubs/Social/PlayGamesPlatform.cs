// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): a social
// platform whose user signs in at once; scores and achievement progress go to the same record as
// Unity's social stand-in (UnityEngine.SocialPlatforms.StandInGameService) and are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        const string Name = "Google Play Games";

        static PlayGamesPlatform s_instance;

        readonly StandInGameService.User m_user = new StandInGameService.User("Play Games player", "g-player");
        PlayGamesPlatform() { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null) s_instance = new PlayGamesPlatform();
                return s_instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored in this stub, while the plugin's InitializeInstance
            // builds its client from it.
            if (s_instance != null) { Log("already initialized"); return; }
            s_instance = new PlayGamesPlatform();
            Log("initialized");
        }

        /// <summary>Makes this the platform of UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Log("activated");
            return Instance;
        }

        static void Log(string message)
        {
            if (DebugLogEnabled) Debug.Log(Name + ": " + message);
        }

        public ILocalUser localUser { get { return m_user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StandInGameService.ReportScore(Name, m_user, score, board, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            StandInGameService.ReportProgress(Name, m_user, achievementID, progress, callback);
        }

        /// <summary>Adds steps to an incremental achievement.</summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            StandInGameService.IncrementAchievement(Name, m_user, achievementID, steps, callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) { StandInGameService.LoadAchievements(callback); }
        /// <summary>
        /// Only logs in this stub, where the plugin opens the Play Games achievements screen; the
        /// leaderboard call below is the same.
        /// </summary>
        public void ShowAchievementsUI() { Debug.Log(Name + ": achievements UI shown"); }
        public void ShowLeaderboardUI() { Debug.Log(Name + ": leaderboard UI shown"); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
