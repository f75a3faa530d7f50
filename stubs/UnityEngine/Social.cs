// Stand-in for the engine's social platform (not a real sign-in or leaderboard service): signs in at once and keeps best scores.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public class Local
    {
        public void ShowLeaderboardUI()
        {
            Debug.Log("Social: ShowLeaderboardUI");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        static Social()
        {
            EngineLoop.Resetting += () =>
            {
                best.Clear();
                localUser.authenticated = false;
            };
        }

        public static LocalUser localUser { get; } = new LocalUser();

        public static Local Active { get; } = new Local();

        // The best score reported to each board (for tests).
        public static IReadOnlyDictionary<string, long> BestScores
        {
            get { return best; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (!best.TryGetValue(board, out old) || score > old)
            {
                best[board] = score;
            }
            callback?.Invoke(true);
        }
    }
}
