/*
 * Static wrappers over AVAndroidInterface.GameCircle for achievements and leaderboards. Each call
 * first asks CheckGameCircleIsAvailable, which queries availability once, logs the answer and
 * caches it in two static fields. When the service is unavailable, every wrapper returns without
 * doing anything.
 */
using UnityEngine;

public class GameCircleInterface : MonoBehaviour {

	static bool gameCircleAvailable = false;
	static bool hasCheckedAvailable = false;
	public static bool CheckGameCircleIsAvailable(){
		// After the first check the cached answer is reused for the rest of the run, so a later
		// change in availability is not seen.
		if (!hasCheckedAvailable){
			gameCircleAvailable = AVAndroidInterface.GameCircle.IsAvailable();
			Debug.Log(gameCircleAvailable ? "GameCircle is available" : "GameCircle is unavailable");
			hasCheckedAvailable = true;
		}
		return gameCircleAvailable;
	}
	
	public static void ShowAchievements(){
		if (!CheckGameCircleIsAvailable()){
			return;
		}
		
		AVAndroidInterface.GameCircle.ShowAchievements();
	}
	
	public static void ShowLeaderboards(){
		if (!CheckGameCircleIsAvailable()){
			return;
		}
		
		AVAndroidInterface.GameCircle.ShowLeaderboards();
	}
	
	public static void UnlockAchievement(string achId){
		if (!CheckGameCircleIsAvailable()){
			return;
		}
		
		AVAndroidInterface.GameCircle.UnlockAchievement(achId);
	}
	
	public static void UpdateLeaderboard(string achId, float score){
		if (!CheckGameCircleIsAvailable()){
			return;
		}
		
		AVAndroidInterface.GameCircle.UpdateLeaderboard(achId, score);
	}
	
	public static void ShowLeaderboard(string id){
		if (!CheckGameCircleIsAvailable()){
			return;
		}
		
		AVAndroidInterface.GameCircle.ShowLeaderboard(id);
	}
}
