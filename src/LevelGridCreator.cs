/*
 * Builds, on Start, a two-row by five-column grid of level buttons under this object. The buttons
 * are numbered in sequence from FirstLevelNumber and filled from the saved unlock, star and
 * best-time data. Whenever the object is re-enabled after that, the same ten buttons are refreshed
 * from that data.
 */
using UnityEngine;

public class LevelGridCreator : MonoBehaviour {
	public int FirstLevelNumber = 1;
	public GameDataCache gameData;
	public float xSpacing = 1;
	public float ySpacing = 1.6f;
	public LevelSelectMenuHandler MenuHandler;
	
	private LevelButton[] levelButtons = new LevelButton[10];
	
	public GameObject levelButtonPrefab;
	
	private bool levelIconsCreated;
	
	void Start () {
		for(int j=0; j<2; j++) {
			for(int i=0; i<5; i++) {
				int currentLevelNo = j * 5 + i + FirstLevelNumber;
				
				GameObject obj = (GameObject) Instantiate(levelButtonPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
				
				obj.transform.parent = transform;
				
				// Columns sit at -2 to +2 spacings from the centre and rows at plus or minus half
				// a spacing, e.g. i=0, j=1 gives (-2·xSpacing, -0.8) with the default ySpacing of
				// 1.6.
				obj.transform.localPosition = new Vector3(xSpacing * (i - 2), -ySpacing * (j - 0.5f), 0.0f);
				
				levelButtons[j*5+i] = obj.GetComponent<LevelButton>();
				levelButtons[j*5+i].SetLevel(currentLevelNo, gameData.GetLevelUnlocked(currentLevelNo), gameData.GetStarsForLevel(currentLevelNo), gameData.GetBestTimeForLevel(currentLevelNo));
				
				
				tk2dButtonScript button = obj.GetComponent<tk2dButtonScript>();
				button.buttonHandler = MenuHandler;
			}
		}
		
		levelIconsCreated = true;
	}
	
	void OnEnable() {
		if(levelIconsCreated) {
			for(int i=0; i<levelButtons.Length; i++) {			
				levelButtons[i].UpdateLevelState(gameData.GetLevelUnlocked(i + FirstLevelNumber), gameData.GetStarsForLevel(i + FirstLevelNumber), gameData.GetBestTimeForLevel(i + FirstLevelNumber));
			}
		}
	}
}
