/// <summary>
/// Holds two leaderboard ID strings as compile-time constants.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_age_of_solitaire = "LEADERBOARD_ID_PLACEHOLDER_1";
    public const string leaderboard_the_best_winning_streak = "LEADERBOARD_ID_PLACEHOLDER_2";
} //class GPGSIds 
