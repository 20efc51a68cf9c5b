using UnityEngine;

public class LeaderboardHandler : MonoBehaviour {
	
	/// <summary>
	/// The board's id is its eLeaderboards name.
	/// </summary>
	public void UpdateLeaderboardScore(eLeaderboards leaderboard, float score) {
		string boardId = leaderboard.ToString();
		GameCircleInterface.UpdateLeaderboard(boardId, score);
	}
}
