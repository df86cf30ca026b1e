// Stand-in for the play-games service (GooglePlayGames): sign-in, achievements and the
// leaderboard. The service can't be had here; sign-in succeeds, progress is kept for this run,
// and each call prints what it did.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    public class Achievement
    {
        public bool IsUnlocked;
        public int CurrentSteps;
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        internal bool authenticated;

        public void Authenticate(Action<bool> _callback)
        {
            authenticated = true;
            Console.WriteLine("[play games] signed in");
            _callback(true);
        }
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        private readonly Dictionary<string, Achievement> m_achievements = new Dictionary<string, Achievement>();

        public static void InitializeInstance(PlayGamesClientConfiguration _configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Unlike the plugin, which makes this the active social platform, Activate does nothing in
        /// this stub.
        /// </summary>
        public static void Activate()
        {
        }

        public bool IsAuthenticated()
        {
            return localUser.authenticated;
        }

        public Achievement GetAchievement(string _id)
        {
            if (!m_achievements.ContainsKey(_id))
            {
                m_achievements[_id] = new Achievement();
            }
            return m_achievements[_id];
        }

        /// <summary>
        /// The callback is never called here. The plugin reports the outcome through it, and the
        /// same holds for IncrementAchievement and ReportScore.
        /// </summary>
        public void ReportProgress(string _id, double _progress, Action<bool> _callback)
        {
            GetAchievement(_id).IsUnlocked |= _progress >= 100;
            Console.WriteLine("[play games] achievement " + _id + " progress " + _progress);
        }

        public void IncrementAchievement(string _id, int _steps, Action<bool> _callback)
        {
            GetAchievement(_id).CurrentSteps += _steps;
            Console.WriteLine("[play games] achievement " + _id + " +" + _steps);
        }

        public void ReportScore(long _score, string _board, Action<bool> _callback)
        {
            Console.WriteLine("[play games] score " + _score + " to " + _board);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[play games] achievements screen shown");
        }

        public void ShowLeaderboardUI(string _board)
        {
            Console.WriteLine("[play games] leaderboard " + _board + " shown");
        }
    }
}
