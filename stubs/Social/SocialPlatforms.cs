// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms, with the
// GameCenter platform): the local user signs in at once; reported scores and achievement progress
// are kept in StandInGameService (not a Unity API) and logged. Google Play Games (see
// PlayGamesPlatform) keeps its reports in the same record.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;

        /// <summary>The platform the calls below go to: Unity's local one until another is activated.</summary>
        public static ISocialPlatform Active
        {
            get
            {
                // In this stub the default is always Local, while Unity picks the platform's own,
                // such as Game Center on Apple platforms.
                if (s_active == null) s_active = new Local();
                return s_active;
            }
            set { s_active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    /// <summary>
    /// Has no members in this stub, unlike Unity's IAchievement, which has id, percentCompleted,
    /// completed and ReportProgress among others.
    /// </summary>
    public interface IAchievement
    {
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>Unity's default platform, kept on this machine.</summary>
    public class Local : ISocialPlatform
    {
        readonly StandInGameService.User m_user = new StandInGameService.User("Local user", "local-user");

        protected virtual string PlatformName { get { return "Local"; } }

        public ILocalUser localUser { get { return m_user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StandInGameService.ReportScore(PlatformName, m_user, score, board, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            StandInGameService.ReportProgress(PlatformName, m_user, achievementID, progress, callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            StandInGameService.LoadAchievements(callback);
        }

        public void ShowAchievementsUI() { Debug.Log(PlatformName + ": achievements UI shown"); }
        public void ShowLeaderboardUI() { Debug.Log(PlatformName + ": leaderboard UI shown"); }
    }

    /// <summary>Not a Unity API: what the game services were told in this process, for tests to
    /// read.</summary>
    public static class StandInGameService
    {
        /// <summary>Every score reported, in order, by leaderboard id.</summary>
        public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
        /// <summary>The highest progress (percent) reported, by achievement id.</summary>
        public static readonly Dictionary<string, double> AchievementProgress = new Dictionary<string, double>();
        /// <summary>The steps added to incremental achievements, summed, by achievement id.</summary>
        public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

        /// <summary>Forgets every report.</summary>
        public static void Clear()
        {
            Scores.Clear();
            AchievementProgress.Clear();
            AchievementSteps.Clear();
        }

        internal sealed class User : ILocalUser
        {
            internal User(string userName, string id) { this.userName = userName; this.id = id; }

            public string userName { get; private set; }
            public string id { get; private set; }
            public bool authenticated { get; private set; }
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                if (!authenticated) Debug.Log("Social: " + userName + " signed in");
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        sealed class Achievement : IAchievement
        {
        }

        internal static void ReportScore(string platform, ILocalUser user, long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                List<long> list;
                if (!Scores.TryGetValue(board, out list)) Scores[board] = list = new List<long>();
                list.Add(score);
            }
            Debug.Log(platform + ": score " + score + " reported to " + board + (ok ? "" : " refused (not signed in)"));
            if (callback != null) callback(ok);
        }

        internal static void ReportProgress(string platform, ILocalUser user, string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                double old;
                if (!AchievementProgress.TryGetValue(achievementID, out old) || progress > old) AchievementProgress[achievementID] = progress;
            }
            Debug.Log(platform + ": achievement " + achievementID + " progress " + progress.ToString(CultureInfo.InvariantCulture) + "%" + (ok ? "" : " refused (not signed in)"));
            if (callback != null) callback(ok);
        }

        internal static void IncrementAchievement(string platform, ILocalUser user, string achievementID, int steps, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                int old;
                AchievementSteps.TryGetValue(achievementID, out old);
                AchievementSteps[achievementID] = old + steps;
            }
            Debug.Log(platform + ": achievement " + achievementID + " incremented by " + steps + (ok ? "" : " refused (not signed in)"));
            if (callback != null) callback(ok);
        }

        internal static void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (KeyValuePair<string, double> p in AchievementProgress) list.Add(new Achievement());
            if (callback != null) callback(list.ToArray());
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Apple's Game Center platform; here the same as the local one.</summary>
    public class GameCenterPlatform : Local
    {
        /// <summary>
        /// Only the logged name differs here: reports go to the local record, while Unity's Game
        /// Center platform sends them to Apple's Game Center.
        /// </summary>
        protected override string PlatformName { get { return "Game Center"; } }
    }
}
