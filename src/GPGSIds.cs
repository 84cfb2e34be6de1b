/// <summary>
/// Holds the Google Play Games leaderboard identifier used by the game.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_best_hunters = "YOUR_LEADERBOARD_ID";
}
