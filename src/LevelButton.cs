using UnityEngine;

/// <summary>
/// One button of the level grid: its number, stars, best time and lock.
/// </summary>
public class LevelButton : MonoBehaviour {
	public tk2dTextMesh numberText;
	public tk2dTextMesh timeText;
	public tk2dSprite[] starSprites;
	public GameObject lockObject;
	
	public void SetLevel(int level, bool unlocked, int stars, float bestTime) {
		// The button's name is the level that LevelSelectMenuHandler opens when it is tapped.
		gameObject.name = level.ToString();
		numberText.text = level.ToString();
		gameObject.SetActive(true);
		UpdateLevelState(unlocked, stars, bestTime);
	}
	
	public void UpdateLevelState(bool unlocked, int stars, float bestTime) {
		for(int i = 0; i < starSprites.Length; i++) {
			starSprites[i].SetSprite((stars > i) ? "star_obtained" : "star_unobtained");
		}
		
		// 9999 is GameDataCache's time for a level not completed yet.
		timeText.text = (bestTime >= 9999f) ? "" : bestTime.ToString("0.00");
		lockObject.SetActive(!unlocked);
		// A locked button can't be tapped.
		collider.enabled = unlocked;
	}
}
