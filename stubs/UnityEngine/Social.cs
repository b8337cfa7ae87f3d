// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a plain local sign-in
// service. Sign-in succeeds here; scores and achievements are kept in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        ILeaderboard CreateLeaderboard();
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    /// <summary>
    /// Unity's ILocalUser also extends IUserProfile and has friends and underage.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Only value is kept here; Unity's IScore also carries leaderboardID, userID, rank, date,
    /// formattedValue and ReportScore.
    /// </summary>
    public interface IScore
    {
        long value { get; }
    }

    /// <summary>
    /// Only id, LoadScores and localUserScore exist here; Unity's ILeaderboard also has scores,
    /// range, userScope, timeScope, title and SetUserFilter.
    /// </summary>
    public interface ILeaderboard
    {
        string id { get; set; }
        void LoadScores(Action<bool> callback);
        IScore localUserScore { get; }
    }

    public class Local : ISocialPlatform, ILocalUser
    {
        readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public bool authenticated { get; protected set; }
        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Social: signed in");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!boards.TryGetValue(board, out best) || score > best) boards[board] = score;
            Debug.Log("Social: score " + score + " reported to " + board);
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress + "%");
            callback(authenticated);
        }

        public ILeaderboard CreateLeaderboard() { return new Leaderboard { platform = this }; }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboards " + (boards.Count == 0 ? "(empty)" : string.Join(", ", boards.Select(b => b.Key + " = " + b.Value))));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements " + (achievements.Count == 0 ? "(none)" : string.Join(", ", achievements.Select(a => a.Key + " = " + a.Value + "%"))));
        }

        class Leaderboard : ILeaderboard, IScore
        {
            internal Local platform;
            public string id { get; set; }
            public long value { get; private set; }
            public IScore localUserScore { get { return this; } }

            public void LoadScores(Action<bool> callback)
            {
                long best;
                platform.boards.TryGetValue(id, out best);
                value = best;
                callback(platform.authenticated);
            }
        }
    }
}
