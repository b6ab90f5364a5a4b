// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms (a local platform that signs in at once; replaceable through Social.Active).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>What Social hands on to; a platform stand-in (GooglePlayGames) implements it and sets Social.Active.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The engine's own platform: signing in succeeds; reports are printed as "[social] ..." and succeed.</summary>
    public class Local : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public ILocalUser localUser { get { return _user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Print(string.Format("[social] score {0} -> {1}", score, board));
            if (callback != null)
            {
                callback(_user.authenticated);
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Print(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[social] achievement {0} {1}", achievementID, progress));
            if (callback != null)
            {
                callback(_user.authenticated);
            }
        }

        public void ShowAchievementsUI()
        {
            Engine.Print("[social] achievements shown");
        }

        public void ShowLeaderboardUI()
        {
            Engine.Print("[social] leaderboard shown");
        }

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        /// <summary>
        /// Not part of Unity's public Social class: it drops the current platform, so the next read
        /// of Active builds a new Local whose user is signed out again.
        /// </summary>
        internal static void Reset()
        {
            _active = null;
        }

        /// <summary>The platform Social hands on to (the engine's Local one until a stand-in sets its own).</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (_active == null)
                {
                    _active = new Local();
                }
                return _active;
            }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}
