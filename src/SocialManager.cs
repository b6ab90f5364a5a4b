/*
 * A Unity singleton wraps the Social API with Google Play Games as the active platform; Awake
 * initializes and activates PlayGamesPlatform with a default configuration, so later Social calls
 * route through it. The leaderboard and achievement screens sign in first when the user is not
 * authenticated, clearing GameManager's _canAdmob while sign-in is pending and restoring it in the
 * callback whether or not sign-in succeeded. Score and achievement reports do nothing when not
 * signed in, and in that case the caller's callback is never invoked. Achievements are chosen by
 * index into the Google or Apple id array.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;



public class SocialManager : SingletonMonoBehaviour<SocialManager>
{
    public const string GOOGLE_LEADERBOARD_BEST_SCORE = "GOOGLE_LEADERBOARD_ID_BEST_SCORE";
    public const string GOOGLE_LEADERBOARD_BEST_WINNING_STREAK = "GOOGLE_LEADERBOARD_ID_BEST_WINNING_STREAK";
    public const string IOS_LEADERBOARD_BEST_SCORE = "IOS_LEADERBOARD_ID_BEST_SCORE";
    public const string IOS_LEADERBOARD_BEST_WINNING_STREAK = "IOS_LEADERBOARD_ID_BEST_WINNING_STREAK";
    private static System.Action<bool> beb;

    #region Porperties
    /// <summary>
    /// Both id arrays hold ten entries, so valid indices are 0 to 9; any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public readonly string[] _googleAchieveIds = new string[] { "GOOGLE_ACHIEVEMENT_ID_01", "GOOGLE_ACHIEVEMENT_ID_02", "GOOGLE_ACHIEVEMENT_ID_03", "GOOGLE_ACHIEVEMENT_ID_04", "GOOGLE_ACHIEVEMENT_ID_05", "GOOGLE_ACHIEVEMENT_ID_06", "GOOGLE_ACHIEVEMENT_ID_07", "GOOGLE_ACHIEVEMENT_ID_08", "GOOGLE_ACHIEVEMENT_ID_09", "GOOGLE_ACHIEVEMENT_ID_10" };
    public readonly string[] _appleAchieveIds = new string[] { "APPLE_ACHIEVEMENT_ID_01", "APPLE_ACHIEVEMENT_ID_02", "APPLE_ACHIEVEMENT_ID_03", "APPLE_ACHIEVEMENT_ID_04","APPLE_ACHIEVEMENT_ID_05","APPLE_ACHIEVEMENT_ID_06","APPLE_ACHIEVEMENT_ID_07", "APPLE_ACHIEVEMENT_ID_08"
            , "APPLE_ACHIEVEMENT_ID_09", "APPLE_ACHIEVEMENT_ID_10"};
    #endregion

    /// <summary>
    /// 로그인 여부
    /// </summary>
    public bool IsLogin
    {
        get
        {
            // Reflects the platform's current authentication state, so it turns true only after a
            // successful Authenticate.
            return Social.localUser.authenticated;
        }
    }

    #region Override Methods
    protected override void Awake()
    {
        base.Awake();

        PlayGameInit();
    }

    private void PlayGameInit()
    {
        // Built with no options set, so the platform runs with its default client configuration.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
    }

    private void GamcenterInit()
    {
    }

    public void SignIn(Action<bool> action)
    {
        // The callback receives true when authentication succeeded.
        Social.localUser.Authenticate(action);
    }
    #endregion
    public void ShowLeaderBoard()
    {
        if (IsLogin == false)
        {
            // Cleared before the sign-in prompt and set back inside the callback below, whatever
            // the sign-in outcome.
            SingletonMonoBehaviour<GameManager>.Instance._canAdmob = false;
            // On success the method calls itself again, which now takes the UI branch; on failure
            // it only restores the flag.
            SignIn((value) => { if (value) ShowLeaderBoard();
                SingletonMonoBehaviour<GameManager>.Instance._canAdmob = true;
                    });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void ShowAchivement()
    {
        if (IsLogin == false)
        {
            SingletonMonoBehaviour<GameManager>.Instance._canAdmob = false;
            // Same sign-in-then-retry pattern as ShowLeaderBoard.
            SignIn((value) =>
            {
                if (value) ShowAchivement();
                SingletonMonoBehaviour<GameManager>.Instance._canAdmob = true;
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ReportScore(long score, string leaderBoardId)
    {
        if (IsLogin)
        {
            // The report's success result is ignored.
            Social.ReportScore(score, leaderBoardId, (success) =>
            {
            });
        }
    }

    public void IncrementAchievement(string achieveId, int step, Action<bool> action)
    {
        if (IsLogin)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achieveId, step, action);
        }
    }

    public void UnlockAchievement(int id, double step, Action<bool> action)
    {
        if (IsLogin)
        {
            Debug.LogError("id = " + _googleAchieveIds[id]);
            Debug.LogError("step = " + step*100);
            // The Google id is used and step is truncated to an int, so 2.7 increments by 2; the
            // logged step*100 affects only the log.
            PlayGamesPlatform.Instance.IncrementAchievement(_googleAchieveIds[id], (int)step, action);
            
        }
    }
    public void UnlockAchievement(int id, Action<bool> action)
    {
        
        if (IsLogin)
        {
            // Reporting 100 marks the Google achievement as fully complete.
            Social.ReportProgress(_googleAchieveIds[id], 100f, action);
        }
    }

    public void IncrementAchievement(int id, double progress, Action<bool> action)
    {
        if (IsLogin)
        {
            // Uses the Apple id array, passing progress through unchanged as the reported
            // percentage.
            Social.ReportProgress(_appleAchieveIds[id], progress, action);
            
        }

    }
    #region Override Methods
    protected override void OnDestroy()
    {
        // Only forwards to the base singleton's cleanup.
        base.OnDestroy();
    }
    #endregion
}
