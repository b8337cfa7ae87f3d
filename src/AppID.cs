/// <summary>
/// Holds one leaderboard identifier as a compile-time constant string.
/// </summary>
public static class AppID
{
	public const string leaderboard_bast_round = "YOUR_LEADERBOARD_ID";
}
