using UnityEngine;

/// <summary>
/// Scores the tricks of one combo, which lasts while the bike is not on both wheels: back and front
/// flips, wheelie (back wheel only), endo (front wheel only) and air time. When both wheels are down
/// again the points go to the HUD score and the combo to the achievements.
/// </summary>
public class StuntHandler : MonoBehaviour {
	public HudHandler hud;
	public AchievementHandler achievements;
	
	public int pointsPerFlip = 100;
	public float wheeliePointsPerSecond = 50;
	public float endoPointsPerSecond = 50;
	public float airPointsPerSecond = 25;
	
	bool comboActive;
	float lastAngle;
	float turned;
	int backFlips;
	int frontFlips;
	float wheelieTime;
	float endoTime;
	float airTime;
	
	/// <summary>
	/// Called by the player every frame with the body's angle (-180..180, positive leaning back).
	/// </summary>
	public void UpdateStunt(float angle, bool backWheelDown, bool frontWheelDown) {
		float turn = Mathf.DeltaAngle(lastAngle, angle);
		lastAngle = angle;
		
		if(backWheelDown && frontWheelDown) {
			if(comboActive) {
				EndCombo();
			}
			return;
		}
		
		comboActive = true;
		turned += turn;
		if(turned >= 360) {
			backFlips++;
			turned -= 360;
		}
		else if(turned <= -360) {
			frontFlips++;
			turned += 360;
		}
		
		if(backWheelDown) {
			wheelieTime += Time.deltaTime;
		}
		else if(frontWheelDown) {
			endoTime += Time.deltaTime;
		}
		else {
			airTime += Time.deltaTime;
		}
	}
	
	void EndCombo() {
		int wheelieScore = (int)(wheelieTime * wheeliePointsPerSecond);
		int endoScore = (int)(endoTime * endoPointsPerSecond);
		int airScore = (int)(airTime * airPointsPerSecond);
		int total = (backFlips + frontFlips) * pointsPerFlip + wheelieScore + endoScore + airScore;
		
		if(total > 0) {
			hud.AddToScore(total);
			achievements.CompletedTrickCombo(backFlips, frontFlips, wheelieScore, endoScore, airScore);
		}
		
		comboActive = false;
		turned = 0;
		backFlips = frontFlips = 0;
		wheelieTime = endoTime = airTime = 0;
	}
}
