using UnityEngine;

/// <summary>
/// The in-game display: score, health, lives and the level timer. It also passes the go and brake
/// buttons on to the player, and its Pause button pauses the level.
/// </summary>
public class HudHandler : AVButtonHandler {
	public LevelControl levelControl;
	public PlayerController player;
	public StuntHandler stuntHandler;
	
	public tk2dTextMesh levelText;
	public tk2dTextMesh scoreText;
	public tk2dTextMesh healthText;
	public tk2dTextMesh livesText;
	public tk2dTextMesh timeText;
	
	public float maxHealth = 100;
	public int startLives = 3;
	
	float health;
	int score;
	int lives;
	
	// The timer runs on scaled time, so a pause stops it.
	float levelStartTime;
	float stoppedTime;
	bool timerRunning;
	
	bool goHeld;
	bool brakeHeld;
	
	void Update() {
		// The buttons drive whichever player is current, so a held button carries over a respawn.
		player.throttle = goHeld;
		player.brake = brakeHeld;
		
		scoreText.text = score.ToString();
		healthText.text = ((int)health).ToString();
		livesText.text = lives.ToString();
		timeText.text = GetLevelTime().ToString("0.00");
	}
	
	public override void MouseUp(string buttonName) {
		if(buttonName == "Pause") {
			levelControl.PauseGame();
		}
	}
	
	public void StartNewLevel(string levelNum) {
		levelText.text = "Level " + levelNum;
		ResetHud(true);
	}
	
	/// <summary>
	/// Restarts health, score and timer, and shows the HUD again; the lives only when asked.
	/// </summary>
	public void ResetHud(bool resetLives) {
		health = maxHealth;
		score = 0;
		levelStartTime = Time.time;
		timerRunning = true;
		
		if(resetLives) {
			lives = startLives;
		}
		
		gameObject.SetActive(true);
	}
	
	public float GetLevelTime() {
		return timerRunning ? Time.time - levelStartTime : stoppedTime;
	}
	
	/// <summary>
	/// Returns false once health has run out.
	/// </summary>
	public bool AddDamage(float damage) {
		health = Mathf.Max(0, health - damage);
		return health > 0;
	}
	
	public void AddHealth(float amount) {
		health = Mathf.Min(maxHealth, health + amount);
	}
	
	public void AddToScore(int points) {
		score += points;
	}
	
	/// <summary>
	/// Takes a life. Returns true when none is left.
	/// </summary>
	public bool PlayerDied() {
		lives--;
		return lives <= 0;
	}
	
	public int EndLevelAndReturnScore() {
		stoppedTime = GetLevelTime();
		timerRunning = false;
		return score;
	}
	
	public void GoButtonEvent(bool down) {
		goHeld = down;
	}
	
	public void BrakeButtonEvent(bool down) {
		brakeHeld = down;
	}
}
