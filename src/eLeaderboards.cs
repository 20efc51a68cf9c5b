/// <summary>
/// Six leaderboard values: four ten-level ranges, all levels, then unknownLeaderboard.
/// </summary>
public enum eLeaderboards {
	levels1_10,
	levels11_20,
	levels21_30,
	levels31_40,
	levels_All,
	unknownLeaderboard
}
