/*
 * Keeps the player's progress in memory and in PlayerPrefs: level stars, unlocks and best times,
 * bike unlocks, play counts, and the active bike and grid. Start loads everything once and sets
 * Instance. The level methods take 1-based level numbers, map them onto 0-based arrays and ignore
 * numbers out of range, and their changes are written back and saved immediately. Best times also
 * feed the leaderboard totals, and pausing or quitting sends a play-count analytics event.
 */
using UnityEngine;
using System.Security.Cryptography;

public class GameDataCache : MonoBehaviour {

	const string LevelStarsPrefix		= "0x00";
	const string LevelUnlockedPrefix	= "0x11";
	const string LevelTimePrefix		= "0x022";
	const string BikeUnlockedPrefix		= "0x033";
	
	const string activeBikeKey			= "0x1x";
	const string activeGridKey			= "0x2x";
	
	const string LevelPlaysKey			= "0x3x";
	
	public static GameDataCache Instance;
	bool dataLoaded = false;
	
	public static string[] BikeReferenceNames = new string[5]{"Normal Bike", "Glory Chaser", "Bicycle Kicker",
																	"Counter Attacker", "Champion Racer"};
	
	public static eBikeTypes activeBike = eBikeTypes.eBikeArmyAtv;
	public static int lastGridIndex = 0; //gameLevel / 10
	
	public static string CurrentLevel = "none played";
	
	public int LevelPlaysTotal{get; private set;}
	public int LevelPlaysOnAppRun{get; private set;}
	
	/// <summary>
	/// Per-level target times in seconds, which GetStarsScoredForLevel uses as the three-star mark.
	/// </summary>
	float[] LevelTargetTimes = new float[40]{16, 17, 23, 17, 26,
											23, 24, 20, 21, 33,
											15.5f, 21, 24, 25, 22.5f,
											21, 25.5f, 30, 14.5f, 20,
											20, 15.5f, 16, 20, 16.5f,
											17.5f, 25, 24.5f, 22.5f, 26,
											75, 13, 19, 24, 17,
											31, 17.5f, 28.25f, 31.5f, 20};
	
	float[] LevelTimes = new float[40];
	int[] LevelStars = new int[40];
	bool[] LevelUnlocked = new bool[40];
	
	bool[] BikeUnlocked = new bool[5];
	
	// Use this for initialization
	void Start () {
		if (dataLoaded) return;
		
		Application.targetFrameRate = 60;
		
		Instance = this;
		dataLoaded = true;
		// A completed purchase unlocks the bike named by the item.
		AVInAppUnity.purchaseCompleted += (item) => UnlockBike(System.Array.IndexOf(BikeReferenceNames, item.referenceName));
		
		// PlayerPrefs.GetInt returns 0 for missing keys, so a fresh install starts with bike value
		// 0, grid 0 and no plays.
		activeBike = (eBikeTypes)PlayerPrefs.GetInt(activeBikeKey);
		lastGridIndex = PlayerPrefs.GetInt(activeGridKey);
		
		LevelPlaysTotal = PlayerPrefs.GetInt(LevelPlaysKey);
		
		for (int i = 0; i < LevelStars.Length; i++){
			LevelStars[i] = PlayerPrefs.GetInt(LevelStarsPrefix+i);
		}
		
		for (int i = 0; i < LevelUnlocked.Length; i++){
			LevelUnlocked[i] = PlayerPrefs.GetInt(LevelUnlockedPrefix+i) > 0;
		}
		
		for (int i = 0; i < LevelTimes.Length; i++){
			LevelTimes[i] = PlayerPrefs.GetFloat(LevelTimePrefix+i);
			// A missing or zero time becomes 9999. That value marks "no time yet", which
			// CanSubmitLeaderboard tests with >= 9998 and which any real time beats.
			if (LevelTimes[i] <= 0)LevelTimes[i] = 9999f;
		}
		
		for (int i = 0; i < BikeUnlocked.Length; i++){
			BikeUnlocked[i] = PlayerPrefs.GetInt(BikeUnlockedPrefix+i) > 0;
		}
		// These are forced after loading, so the first bike and level 1 are available whatever is
		// stored.
		BikeUnlocked[0] = true;
		LevelUnlocked[0] = true;
	}
	
	//LEVEL FUNCTIONS
	
	public void IncrementLevelPlays(){
		LevelPlaysOnAppRun++;
		LevelPlaysTotal++;
		PlayerPrefs.SetInt(LevelPlaysKey, LevelPlaysTotal);
		PlayerPrefs.Save();
	}
	
	public bool GetLevelUnlocked(int level)
	{
		if (level < 1 || level > LevelUnlocked.Length)
		{
			return false;
		}
		else
		{
			return LevelUnlocked[level - 1];
		}
	}
	
	public int GetStarsForLevel(int level)
	{
		if (level < 1 || level > LevelStars.Length)
		{
			return 0;
		}
		else
		{
			return LevelStars[level - 1];
		}
	}
	
	public void SetStarsForLevel(int level, int stars)
	{
		if (level < 1 || level > LevelStars.Length)
		{
			return;
		}
		
		// Only a higher star count is stored, and the active bike and grid index are saved along
		// with it.
		if (stars > LevelStars[level-1])
		{		
			LevelStars[level - 1] = stars;
			PlayerPrefs.SetInt(LevelStarsPrefix+(level - 1).ToString(), stars);
			PlayerPrefs.SetInt(activeBikeKey, (int)activeBike);
			PlayerPrefs.SetInt(activeGridKey, lastGridIndex);
			PlayerPrefs.Save();
		}
	}
	
	public void UnlockLevel(int level)
	{
		if (level < 1 || level > LevelUnlocked.Length)
		{
			return;
		}
		
		if (!LevelUnlocked[level - 1])
		{
			LevelUnlocked[level - 1] = true;
			PlayerPrefs.SetInt(LevelUnlockedPrefix+(level - 1).ToString(), 1);
			PlayerPrefs.Save();
		}
	}
	
	public void UnlockBike(int bike)
	{
		if (bike < 0 || bike >= BikeUnlocked.Length)
		{
			return;
		}
		
		if (!BikeUnlocked[bike])
		{
			Debug.Log("UNLOCKING BIKE " + bike);
			BikeUnlocked[bike] = true;
			PlayerPrefs.SetInt(BikeUnlockedPrefix+bike.ToString(), 1);
			PlayerPrefs.Save();
		}
	}
	
	public bool IsBikeUnlocked(int bike)
	{
		if (bike < 0 || bike >= BikeUnlocked.Length)
		{
			return false;
		}
		
		return BikeUnlocked[bike];
	}
	
	public int GetStarsScoredForLevel(int level, float time)
	{
		if (level < 1 || level > LevelTimes.Length)
		{
			return 0;
		}
		
		// This run's time is stored as best only when it beats the stored one, but the stars below
		// are scored from this run's time either way.
		if (time < LevelTimes[level - 1])
		{
			LevelTimes[level - 1] = time;
			PlayerPrefs.SetFloat(LevelTimePrefix+(level - 1).ToString(), time);
			PlayerPrefs.Save();
		}
		
		// Completing a level unlocks the next one. For level 40 this asks for 41, which
		// UnlockLevel ignores.
		UnlockLevel(level + 1);
		
		// Stars come from the ratio to the target time. On level 1 (target 16), 16 s gives 3
		// stars, 17 s (1.06) gives 2, 20 s (1.25) gives 1 and 21 s (1.31) gives 0.
		float timeVal = time / LevelTargetTimes[level-1];
		if (timeVal <= 1) return 3;
		if (timeVal <= 1.1f) return 2;
		if (timeVal <= 1.3f) return 1;
		return 0;
	}
	
	public float GetBestTimeForLevel(int level){
		if (level < 1 || level > LevelTimes.Length)
		{
			return 0;
		}
		
		return LevelTimes[level - 1];
	}
	
	//Leaderboard functions
	public eLeaderboards GetLeaderboardTypeForLevel(int level){
		// Any level up to 10, including zero or negative numbers, maps to the first group, and
		// anything above 40 gives unknownLeaderboard.
		if (level <= 10) return eLeaderboards.levels1_10;
		if (level <= 20) return eLeaderboards.levels11_20;
		if (level <= 30) return eLeaderboards.levels21_30;
		if (level <= 40) return eLeaderboards.levels31_40;
		return eLeaderboards.unknownLeaderboard;
	}
	
	int[] GetFirstAndLastLevelForLeaderboardType(eLeaderboards lType){
		int first = -1;
		int last = -1;
		
		if (lType == eLeaderboards.levels1_10){
			first = 1;
			last = 10;
		}else if (lType == eLeaderboards.levels11_20){
			first = 11;
			last = 20;
		}else if (lType == eLeaderboards.levels21_30){
			first = 21;
			last = 30;
		}else if (lType == eLeaderboards.levels31_40){
			first = 31;
			last = 40;
		}else if (lType == eLeaderboards.levels_All){
			first = 1;
			last = 40;
		}
		// Types with no range, such as unknownLeaderboard, return {-1, -1}, which callers treat as
		// not submittable.
		return new int[2] {first, last};
	}
	
	public bool CanSubmitLeaderboard(eLeaderboards leaderboard){
		int[] firstAndLast = GetFirstAndLastLevelForLeaderboardType(leaderboard);
		
		if (firstAndLast[0] == -1 || firstAndLast[1] == -1){
			return false;
		}
		
		for (int i = firstAndLast[0]; i <= firstAndLast[1]; i++)
		{
			// A single level still holding the 9999 marker blocks the whole group.
			if (LevelTimes[i-1] >= 9998)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public float GetLeaderboardTime(eLeaderboards leaderboard){
		if (!CanSubmitLeaderboard(leaderboard)){
			return -1f;
		}
		
		int[] firstAndLast = GetFirstAndLastLevelForLeaderboardType(leaderboard);
		if (firstAndLast[0] == -1 || firstAndLast[1] == -1){
			return -1f;
		}
		
		float time = 0f;
		for (int i = firstAndLast[0]; i <= firstAndLast[1]; i++)
		{
			time += LevelTimes[i-1];
		}
		// The group's summed best times in seconds are returned in milliseconds, so a 200.5 s
		// total gives 200500.
		return time*1000f;
	}
	
	//Analytics function
	void OnApplicationPause(bool paused){
		// The report is sent only when the app pauses, not when it resumes.
		if (paused) ReportRageQuit();
	}
	void OnApplicationQuit(){
		ReportRageQuit();
	}
	void ReportRageQuit(){
		// Logs the last viewed page, the current level and this run's play count, then dispatches
		// immediately.
		GoogleAnalytics.Instance.LogEvent("Game Quit", "Screen: "+GoogleAnalytics.LastPageView, "Level: "+GameDataCache.CurrentLevel,
				LevelPlaysOnAppRun);
		GoogleAnalytics.Instance.Dispatch();
	}
}
