/*
 * Runs the end-of-level results screen. ShowLayer fills in the title, time, score and stars, saves
 * progress through GameDataCache, reports achievements and leaderboard times, and on certain play
 * counts interrupts with a rating or bike-purchase prompt. AnimateStars then reveals the stars one
 * by one. MouseUp routes the result buttons to restart, level select, the next level through
 * EndBikeSelect, or the sign-in and achievement screens, and the sign-in state decides which of
 * the two button sets is visible.
 */
using UnityEngine;
using System.Collections;

public class EndLevelHandler : AVButtonHandler {

	public SoundController soundControl;
	public AchievementHandler achievements;
	public LeaderboardHandler leaderboardHandler;
	public AdvertHandler bannerHandler;
	public GameDataCache gameDataCache;
	
	public LevelControl levelControl;
	public ScreenTransition levelSelect;
	public GameTransition gameTransition;
	public EndBikeSelect endBikeSelect;
	
	public tk2dTextMesh titleText;	
	public tk2dTextMesh scoreText;
	public tk2dTextMesh timeText;
	public tk2dSprite[] starSprites;
	public GameObject nextLevelButton;

	public GameObject CompleteLayer;
	public GameObject FailedLayer;
	
	public GameObject[] GooglePlayButtons;
	public GameObject[] GooglePlayLoginButtons;
	
	int starsOnLevel = 0;
	
	string levelNumberString;
		
	public GameObject LevelPrefab;			// required for Buy Better Bike Popup Loader
	private GameObject buyBigBike = null;
	
	
	public void LoginToGooglePlay(){
		
		// On success the signed-in buttons are shown and the login buttons hidden; on failure it
		// is the reverse.
		AVGooglePlayInterface.Instance.SignIn((success) => {

			for (int i = 0; i < GooglePlayButtons.Length; i++)
			{
				GooglePlayButtons[i].SetActive(success);
			}
				
			for (int i = 0; i < GooglePlayLoginButtons.Length; i++)
			{
				GooglePlayLoginButtons[i].SetActive(!success);
			}
		});
	}
	
	void OnEnable(){
		var isLoggedIn = AVGooglePlayInterface.IsSignedIn();
		
		for (int i = 0; i < GooglePlayButtons.Length; i++)
		{
			GooglePlayButtons[i].SetActive(isLoggedIn);
		}
		for (int i = 0; i < GooglePlayLoginButtons.Length; i++)
		{
			GooglePlayLoginButtons[i].SetActive(!isLoggedIn);
		}
	}
	
	public void ShowLayer(bool levelComplete, string levelNumber, float levelTime, int score){
		
		// A purchase prompt sprite left from an earlier result is removed before the screen is
		// filled again.
		if (buyBigBike != null){
			buyBigBike.SetActive(false);
			Destroy(buyBigBike);
		}
		
		titleText.text = levelComplete ? "LEVEL COMPLETE" : "LEVEL FAILED";
		levelNumberString = levelNumber;
		
		// The count goes up before the prompt checks below, so the third call of ShowLayer overall
		// sees LevelPlaysTotal equal to 3.
		gameDataCache.IncrementLevelPlays();
		
		CompleteLayer.SetActive(levelComplete);
		FailedLayer.SetActive(!levelComplete);
				
		// Shows m:ss.ff, e.g. 75.456 gives "1:15" plus ".46", which is "1:15.46".
		// Rounded to hundredths first, so 59.996 shows as "1:00.00".
		float shownTime = Mathf.Round(levelTime * 100) / 100;
		int minutes = Mathf.FloorToInt(shownTime / 60.0f);
    	int seconds = Mathf.FloorToInt(shownTime - minutes * 60);
		float mSeconds = shownTime % 1;
        timeText.text = string.Format("{0:0}:{1:00}", minutes, seconds) + mSeconds.ToString(".00");
		
		scoreText.text = score.ToString();
		
		// levelNumber must be a plain integer string, since int.Parse throws otherwise. The next
		// button is hidden on level 40.
		int levelNum = int.Parse(levelNumber);
		nextLevelButton.SetActive(levelNum < 40);
		
		// ADVERT
		starsOnLevel = 0;
		// The rating popup comes first: on the third play it hides the banner, reshows it in the
		// popup's callback, and no purchase prompt is shown that time.
		if (gameDataCache.LevelPlaysTotal == 3){
			AVAdMobManager.Instance.HideBanner();
			AVRateMe.ShowRateMePopup(() => {
				AVAdMobManager.Instance.ShowBanner();
			});
		}else if (!gameDataCache.IsBikeUnlocked(4)){
			if (gameDataCache.LevelPlaysTotal == 5 ||
				gameDataCache.LevelPlaysTotal == 15||
				gameDataCache.LevelPlaysTotal == 30||
				gameDataCache.LevelPlaysTotal == 50 ){
					// The banner is reshown after the prompt only if it was showing before, so a
					// hidden banner stays hidden.
					bool reshowAd = AVAdMobManager.Instance.IsAdvertShowing();
					if (reshowAd){
						AVAdMobManager.Instance.HideBanner();
					}
					
					buyBigBike = Instantiate(LevelPrefab) as GameObject; // Load Level Prefab with sprites
		   			buyBigBike.name = "IAP Bike Sprite";
		   			buyBigBike.transform.parent = this.transform;
		   			buyBigBike.transform.localPosition = new Vector3(1.96f, 0.73f, -6.1f); // set it's position
		   			buyBigBike.transform.localScale = new Vector3(1,1,1); // set its scale
					tk2dSprite tempSprite = buyBigBike.GetComponent<tk2dSprite>();
					tempSprite.SetSprite("sel_bike5");
					
					BuyBetterBikePopup.ShowBuyBikePrompt(() => {
						buyBigBike.SetActive(false);
						Destroy(buyBigBike);
						
						if (reshowAd){
							AVAdMobManager.Instance.ShowBanner();
						}
						
						// If bike 4 was unlocked by the time the prompt closes, it becomes the
						// active bike straight away.
						if (gameDataCache.IsBikeUnlocked(4)){
							GameDataCache.activeBike = eBikeTypes.eBikeQuadGreen;
						}
					});
			}
		}
		if (levelComplete)
		{
			// GetStarsScoredForLevel also records a better time and unlocks the next level.
			// SetStarsForLevel keeps only an improved count, so a worse replay never lowers the
			// saved stars.
			starsOnLevel = gameDataCache.GetStarsScoredForLevel(levelNum, levelTime);
			gameDataCache.SetStarsForLevel(levelNum, starsOnLevel);
			
			GoogleAnalytics.Instance.LogEvent("Completed Stars", ("Level "+levelNumber), starsOnLevel.ToString(), 0);
			
			achievements.CompletedLevel(levelNum, levelTime, starsOnLevel);
			
			eLeaderboards leaderboardType = gameDataCache.GetLeaderboardTypeForLevel(levelNum);
			float leaderboardTime = gameDataCache.GetLeaderboardTime(leaderboardType);
			// GetLeaderboardTime returns -1 until every level in the group has a recorded time, so
			// nothing is submitted before that.
			if (leaderboardTime != -1){
				leaderboardHandler.UpdateLeaderboardScore(leaderboardType, leaderboardTime);
			}
		}
		
		// Each star starts hidden, at almost zero scale and with its tween rewound, so
		// AnimateStars can replay the pop-in. Sprite i shows as obtained when starsOnLevel exceeds
		// i, so 2 stars fills sprites 0 and 1.
		for (int i = 0; i < starSprites.Length; i++){
			
			TweenScale tScale = starSprites[i].GetComponent<TweenScale>();
			tScale.enabled = false;
			tScale.ResetToBeginning();
			
			starSprites[i].gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 1);
			starSprites[i].gameObject.SetActive(false);
			
			starSprites[i].SetSprite((starsOnLevel > i) ? "star_obtained" : "star_unobtained");
		}
		
		gameObject.SetActive(true);
		
		// On a failed level the stars stay hidden, because only this animation turns them on.
		if (levelComplete){
			StartCoroutine( AnimateStars() );
		}
		
	}
	
	/// <summary>
	/// Reveals star sprites 0 to 2, the first 0.5 s after the screen opens and the rest 0.25 s
	/// apart. Each plays a bounce when earned and the noStar clip when not, and the array needs at
	/// least three entries.
	/// </summary>
	IEnumerator AnimateStars(){
		yield return new WaitForSeconds(0.5f);
		
		if (starsOnLevel >= 1){
			soundControl.PlayClipImmediatley(SoundController.ClipName.bounce);	
		}else{
			soundControl.PlayClipImmediatley(SoundController.ClipName.noStar);	
		}
			
		starSprites[0].gameObject.SetActive(true);
		starSprites[0].GetComponent<TweenScale>().enabled = true;
		
		yield return new WaitForSeconds(0.25f);
		
		if (starsOnLevel >= 2){
			soundControl.PlayClipImmediatley(SoundController.ClipName.bounce);
		}else{
			soundControl.PlayClipImmediatley(SoundController.ClipName.noStar);	
		}
			
		starSprites[1].gameObject.SetActive(true);
		starSprites[1].GetComponent<TweenScale>().enabled = true;
		
		yield return new WaitForSeconds(0.25f);
		
		if (starsOnLevel >= 3){
			soundControl.PlayClipImmediatley(SoundController.ClipName.bounce);
		}else{
			soundControl.PlayClipImmediatley(SoundController.ClipName.noStar);		
		}
			
		starSprites[2].gameObject.SetActive(true);
		starSprites[2].GetComponent<TweenScale>().enabled = true;
	}
	
	public override void MouseUp(string buttonName){
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		if (buttonName == "1. Restart"){
		
			levelControl.ContinueFromEndLevel();
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigTopRight);
			gameObject.SetActive(false);
			levelControl.ResetGame(true);
			
		}else if (buttonName == "2. Levels"){
			levelControl.ContinueFromEndLevel();
			soundControl.PlayMenuMusic();
			
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigBottomCenter);
			gameObject.SetActive(false);						
			gameTransition.HideScreen(null);
			levelSelect.ShowScreen(null);
			
			CameraFollow2D tempCam = Camera.main.GetComponent<CameraFollow2D>();
			if (tempCam != null){
				tempCam.SetFollowTarget(false, true);
			}

		}else if (buttonName == "3. Next"){
			levelControl.ContinueFromEndLevel();
			soundControl.PlayMenuMusic();
			
			
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigBottomCenter);
			gameObject.SetActive(false);
			
			gameTransition.HideScreen(null);
			
			CameraFollow2D tempCam = Camera.main.GetComponent<CameraFollow2D>();
			if (tempCam != null){
				tempCam.SetFollowTarget(false, true);
			}
			
			
			// The next level comes from the stored string. For example, finishing level 10 gives
			// 11, and since 11 % 10 is 1 the grid index becomes 1.
			int nextLevel = int.Parse(levelNumberString) + 1;
				
			if ((nextLevel % 10) == 1){
				GameDataCache.lastGridIndex = nextLevel / 10;
			}
			
			// The level does not start here: EndBikeSelect starts it once a bike is chosen.
			endBikeSelect.ShowWithNextLevel(nextLevel.ToString());

		}else if (buttonName == "4. Achievements"){
			
			AVGooglePlayInterface.ShowAchievements();
			
		}else if (buttonName == "5. Leaderboards"){
			
			AVGooglePlayInterface.ShowLeaderboards();
			
		}else if (buttonName == "6. SignIn"){
			
			LoginToGooglePlay();
		}
	}
}
