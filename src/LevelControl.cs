/*
 * Runs one level of play. BeginNewLevel resets the level state and places the player. After that,
 * each frame Update waits until the HUD timer passes half a second, then collects pickup rewards,
 * applies continuous damage while the player has contacts, and checks for a fall below the map or
 * a crossing of the finish x. Any ending condition starts the EndLevel coroutine, which sets
 * gameOver so later triggers stop. After a short wait it either respawns through ResetGame while
 * the HUD reports lives left, or shows the end screen and ads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelControl : MonoBehaviour {
	public SoundController soundControl;
	public HouseAdHandler houseAdHandler;
	public AdvertHandler bannerHandler;
	public EndLevelHandler EndLayer;
	public PauseHandler pauseLayer;
	
	public Vector3 startPosition;
	public Vector3 finishPosition;
	
	public HudHandler hud;
	public PlayerController player;
	
	public float lowestLevelPoint;
	private Transform playerTransform;
	
	//pickups
	public List<LevelObject> PickupObjects = new List<LevelObject>();
	// Score per coin pickup
	private int scorePerCoin = 100;
	private float damagePerMine = 40;
	private float healthPerPack = 50;
	private float minePower = 50;
	/// <summary>
	/// Damage per second while the player has contacts; it is scaled by Time.deltaTime, so at 60
	/// fps each frame adds about 0.83.
	/// </summary>
	private float upsidedownDamageMult = 50;
	
	private string levelNumberString;
	/// <summary>
	/// Raised by every BeginNewLevel and ResetGame, and set back to 0 only when a completed level
	/// actually shows an interstitial.
	/// </summary>
	private int playsSinceInterstitial;
	
	private bool playerFinished;
	/// <summary>
	/// Starts true so Update does nothing until BeginNewLevel runs.
	/// </summary>
	private bool gameOver = true;
	/// <summary>
	/// Stays false until the HUD level time exceeds 0.5 s, so no pickup, damage, fall or finish
	/// checks fire at spawn.
	/// </summary>
	private bool levelStarted;
	
	private bool playerIsTakingDamage;
	
	/// <summary>
	/// Zeroed per level and incremented by each ResetGame, including a restart from the pause menu.
	/// </summary>
	private int levelFailures;
	
	//level methods
	public void BeginNewLevel(string levelNum) {
		playsSinceInterstitial++;
		GameDataCache.CurrentLevel = levelNum;
		levelNumberString = levelNum;
		playerIsTakingDamage = false;
		playerFinished = false;
		gameOver = false;
		levelStarted = false;
		levelFailures = 0;
		
		// Cached for the fall and finish checks; CreateNewPlayer refreshes it when the player
		// object is replaced.
		playerTransform = player.body.transform;
		playerTransform.position = startPosition;
		CameraFollow2D camControl = Camera.main.GetComponent<CameraFollow2D>();
		if(camControl != null) {
			camControl.SetFollowTarget(true, true, playerTransform);
		}
		
		bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigTopRight);
		
		soundControl.PlayGameMusic();
		
		hud.StartNewLevel(levelNum);
		SoundController.Instance.PlayClipImmediatley(SoundController.ClipName.whistle);
	}
	
	/// <summary>
	/// Destroys each registered pickup and empties the list, so no destroyed references remain in
	/// it; levelStarted is left as it is.
	/// </summary>
	public void CleanupData() {
		// Clean up pickups
		for(int i=0; i< PickupObjects.Count; i++) {
			Destroy(PickupObjects[i].gameObject);
		}
		PickupObjects.Clear();
		playerFinished = false;
		playerIsTakingDamage = false;
		gameOver = false;
	}
	
	public void PauseGame() {
		player.SetSoundOn(false);
		// A time scale of 0 halts time-scaled updates and physics until ResumeGame sets it back to
		// 1.
		Time.timeScale = 0.0f;
		pauseLayer.ShowPauseLayer();
	}
	
	public void ResumeGame() {
		// Bike sound returns only if the game is not muted; PauseHandler hides the pause layer
		// itself.
		player.SetSoundOn(!soundControl.soundIsMuted);
		Time.timeScale = 1.0f;
	}
	
	// LEVEL LEVEL LEVEL //
	private void Update() {
		if(gameOver == false) {
			if(true == levelStarted) {
				UdpatePickups();
				UpdatePlayerHealth();
				CheckFallenOffMap();
				CheckFinishPosition();
			}
			else {
				if(hud.GetLevelTime() > 0.5f) {
					levelStarted = true;
				}
			}
		}
	}
	
	private void CheckFallenOffMap() {
		if(playerTransform != null && playerFinished == false) {
			// Fails the level 10 units below the lowest track point, e.g. lowestLevelPoint -3 ends
			// it once y < -13.
			if(playerTransform.position.y < lowestLevelPoint - 10.0f) {
				StartCoroutine(EndLevel(false));
			}
		}
	}
	
	private void UpdatePlayerHealth() {
		if(playerIsTakingDamage) {
			// A false result from AddDamage ends the level as a failure.
			if(hud.AddDamage(upsidedownDamageMult*Time.deltaTime) == false) {
				StartCoroutine(EndLevel(false));
			}
		}
		
		// The flag is refreshed after damage is applied, so a new contact starts hurting on the
		// next frame.
		if(player.playerCollisionCount != null) {
			playerIsTakingDamage = player.playerCollisionCount.Count > 0;
		}
	}
	
	private void UdpatePickups() {
		for (int i=0; i< PickupObjects.Count; i++) {
			LevelObject obj = PickupObjects[i];
			// HasRewardToCollect clears its flag, so each trigger pays out once.
			ePickupTypes reward = obj.HasRewardToCollect();
			
			switch(reward) {
			case ePickupTypes.ePickupNone:
				break;
			case ePickupTypes.ePickupCoin:
				soundControl.PlayClipImmediatley(SoundController.ClipName.coinPickup);
				hud.AddToScore(scorePerCoin);
				break;
			case ePickupTypes.ePickupHealth:
				soundControl.PlayClipImmediatley(SoundController.ClipName.healthPickup);
				hud.AddHealth(healthPerPack);
				break;
			case ePickupTypes.ePickupMine:
				Handheld.Vibrate();
				soundControl.PlayClipImmediatley(SoundController.ClipName.mineExplosion);
				// Pushes the bike away from the mine with magnitude minePower, e.g. bike (3,0) and
				// mine (0,0) give an impulse of (50,0); coinciding positions normalise to zero and
				// give no push.
				Vector3 distFromCentre = player.body.transform.position - obj.transform.position;
				Vector3 normalForce = distFromCentre;
				normalForce.Normalize();
				normalForce *= minePower;
				
				player.body.AddForceAtPosition(normalForce, obj.transform.position, ForceMode.Impulse);
				
				if(hud.AddDamage(damagePerMine) == false) {
					StartCoroutine(EndLevel(false));
				}
				break;
			default:
				break;
			}
		}
	}
	
	private void CheckFinishPosition() {
		if(playerTransform != null && playerFinished == false) {
			// Only x is compared, so reaching the finish x at any height counts.
			if(playerTransform.position.x >= finishPosition.x) {
				StartCoroutine(EndLevel(true));
			}
		}
	}
	
	// Level finishing
	IEnumerator EndLevel(bool wasComplete) {
		// Another check may already have ended the level this frame.
		if(gameOver) yield break;
		
		CameraFollow2D camControl = Camera.main.GetComponent<CameraFollow2D>();
		if(camControl != null) {
			camControl.SetFollowTarget(false, false, null);
		}
		
		hud.gameObject.SetActive(false);
		
		// On failure playerFinished stays false, but gameOver alone already stops Update.
		playerFinished = wasComplete;
		gameOver = true;
		levelStarted = false;
	
		if(!wasComplete) {
			soundControl.PlayClipImmediatley(SoundController.ClipName.bikeExplosion);
			player.BlowUpBike();
			player.SetSoundOn(false);
		}
		else {
			player.FinishedLevel();
		}
		
		// Read before the HUD is asked for the final score.
		float timeTakenForLevel = hud.GetLevelTime();
		
		// Play a sound depending on succes or failure
		soundControl.PlayClipImmediatley(wasComplete?SoundController.ClipName.finishRace:SoundController.ClipName.loseRace);
		
		// The delay lasts 1 s after a win and 2 s after a crash, so the effects can play before
		// the retry or end screen.
		yield return new WaitForSeconds(wasComplete?1.0f:2.0f);
	
		// Try again if level was failed and the player still has lives
		if(!wasComplete && !hud.PlayerDied()) {
			// The retry keeps the same level number and interstitial counters.
			ResetGame();
			player.SetSoundOn(!soundControl.soundIsMuted);
		}
		else {
			// Show end level screen
			GoogleAnalytics.Instance.LogPageView("End Level Screen");
			GoogleAnalytics.Instance.LogEvent("Level Ended", wasComplete?"Complete":"Failed", "Level " + levelNumberString, 0);
			int score = hud.EndLevelAndReturnScore();
			EndLayer.ShowLayer(wasComplete, levelNumberString, timeTakenForLevel, score);
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigBottomLeft);
			
			if(wasComplete)
			{
				// Needs at least two plays since the last interstitial and more than three plays
				// in total, e.g. 2 and 4 qualify; the counter resets only if an ad was shown.
				if(playsSinceInterstitial > 1 && GameDataCache.Instance.LevelPlaysTotal > 3)
				{
					if(bannerHandler.ShowInterstitialAd())
					{
						playsSinceInterstitial = 0;
					}
				}
			}
			else if(levelFailures % 2 == 0)
			{
				// After a failure the interstitial appears when levelFailures is even, i.e. after
				// 0, 2, 4… respawns in this level.
				bannerHandler.ShowInterstitialAd();
			}
			
			houseAdHandler.ShowHouseAd();
		}
	}
	
	/// <summary>
	/// resetLives is passed to the HUD; the pause menu's restart passes true.
	/// </summary>
	public void ResetGame(bool resetLives = false) {
		
		playsSinceInterstitial++;
		
		for(int i=0; i< PickupObjects.Count; i++) {
			LevelObject obj = PickupObjects[i];
			obj.ResetObject();
		}
		
		playerFinished = false;
		playerIsTakingDamage = false;
		gameOver = false;
		levelStarted = false;
		
		levelFailures++;
		
		// we now make a new player when we respawn to avoid missing sprite references
		CreateNewPlayer();
		
		hud.ResetHud(resetLives);
	}
	
	// This function was created to solve a bug where the unity nineslice sprite would not rebuild when respawing
	public void CreateNewPlayer(){
		
		// Loads the bike prefab by the integer value of activeBike, spawns it at the origin under
		// the old player's parent, and moves it to the start afterwards.
		GameObject newPlayer = (GameObject) Instantiate(Resources.Load("Prefabs/Bikes/Bike" + (int) GameDataCache.activeBike), Vector3.zero, Quaternion.identity);
		newPlayer.transform.parent = player.transform.parent;
		
		// Unity destroys the old object at the end of the frame, after the new one already exists.
		Destroy(player.gameObject);
		
		player = newPlayer.GetComponent<PlayerController>();
		playerTransform = player.body.transform;
		
		// The HUD and stunt handler are rewired to the new instance, since they would otherwise
		// still point at the destroyed one.
		hud.player = player;
		player.stuntHandler = hud.stuntHandler;
		
		CameraFollow2D camControl = Camera.main.GetComponent<CameraFollow2D>();
		if(camControl != null) {
			camControl.SetFollowTarget(true, true, playerTransform);
		}
		
		player.ResetToPosition(startPosition);
	}
	
	public void ContinueFromEndLevel() {
		// Re-shows the HUD that EndLevel hid.
		hud.gameObject.SetActive(true);
		houseAdHandler.HideHouseAd();
	}
}
