// Stand-in for the Google Play Games plugin (namespace GooglePlayGames): a social platform that plugs into UnityEngine.Social on Activate; sign-in succeeds, scores and achievement progress are kept and printed, the leaderboard and achievement screens print that they opened.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames.BasicApi;
using StandIns;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser;
        private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> _progress = new Dictionary<string, double>();
        private readonly Dictionary<string, int> _steps = new Dictionary<string, int>();

        private PlayGamesPlatform()
        {
            _localUser = new PlayGamesLocalUser(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }

                return _instance;
            }
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// A new client, not signed in, for this run of the app.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here; the real call builds the client from it.
            _instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Makes this platform the one UnityEngine.Social hands on to.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        internal void Authenticate(Action<bool> callback)
        {
            ServiceFrames.Later(1, () =>
            {
                if (!_localUser.authenticated)
                {
                    _localUser.authenticated = true;
                    Engine.Print("[social] signed in");
                }

                if (callback != null)
                {
                    callback(true);
                }
            });
        }

        /// <summary>
        /// Keeps the best score of each leaderboard.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool isDone = _localUser.authenticated;

            if (isDone)
            {
                long best;
                // The higher score always wins here; a real leaderboard may be set so that lower
                // scores rank better.
                if (!_scores.TryGetValue(board, out best) || score > best)
                {
                    _scores[board] = score;
                }

                Engine.Print(string.Format("[social] score {0} -> {1} (best {2})", score, board, _scores[board]));
            }
            else
            {
                Engine.Print(string.Format("[social] score {0} -> {1} refused: not signed in", score, board));
            }

            Answer(callback, isDone);
        }

        /// <summary>
        /// Keeps the highest progress (percent) of each achievement; 100 unlocks it.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool isDone = _localUser.authenticated;

            if (isDone)
            {
                double kept;
                if (!_progress.TryGetValue(achievementID, out kept) || progress > kept)
                {
                    _progress[achievementID] = progress;
                }

                Engine.Print(string.Format(CultureInfo.InvariantCulture, "[social] achievement {0} progress {1}", achievementID, _progress[achievementID]));
            }
            else
            {
                Engine.Print(string.Format("[social] achievement {0} refused: not signed in", achievementID));
            }

            Answer(callback, isDone);
        }

        /// <summary>
        /// Adds steps to an incremental achievement and keeps the total.
        /// </summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool isDone = _localUser.authenticated;

            if (isDone)
            {
                int total;
                _steps.TryGetValue(achievementID, out total);
                // The total has no bound here; a real incremental achievement caps at its set
                // total of steps and unlocks on reaching it.
                total += steps;
                _steps[achievementID] = total;

                Engine.Print(string.Format("[social] achievement {0} +{1} = {2}", achievementID, steps, total));
            }
            else
            {
                Engine.Print(string.Format("[social] achievement {0} refused: not signed in", achievementID));
            }

            Answer(callback, isDone);
        }

        public void ShowLeaderboardUI()
        {
            Engine.Print(_localUser.authenticated ? "[social] leaderboard opened" : "[social] leaderboard not opened: not signed in");
        }

        public void ShowAchievementsUI()
        {
            Engine.Print(_localUser.authenticated ? "[social] achievements opened" : "[social] achievements not opened: not signed in");
        }

        private static void Answer(Action<bool> callback, bool isDone)
        {
            if (callback != null)
            {
                ServiceFrames.Later(1, () => callback(isDone));
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform _platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        public bool authenticated { get; internal set; }

        /// <summary>
        /// Signing in succeeds; the callback comes on the next frame.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            _platform.Authenticate(callback);
        }
    }
}
