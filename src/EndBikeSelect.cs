/*
 * Shows the bike picker between levels and starts the chosen level. ShowWithNextLevel opens the
 * screen, remembers the level name and moves the glow onto the active bike. MouseUp then either
 * starts that level with an unlocked bike or hands a locked bike to the purchase flow, ignoring
 * taps until that flow calls back.
 */
using UnityEngine;

public class EndBikeSelect : AVButtonHandler {

	public GameDataCache gameDataCache;	
	public SoundController soundControl;
	public AdvertHandler bannerHandler;
	public GameTransition gameTransition;
	public ScreenTransition endBikeObject;	
	public Transform[] bikeTransforms;
	public Transform glowObj;
	
	float awakeTime = 0;
	int activeSelection = 0;
	
	bool enabledBikeSelect = true;
	string nextLevelToLoad = string.Empty;
	
	void OnEnable(){
		awakeTime = Time.time;
	}
	
	public void ShowWithNextLevel(string nextLevel){
		enabledBikeSelect = true;
		endBikeObject.gameObject.SetActive(true);

		nextLevelToLoad = nextLevel;
		
		// The glow moves only when the bike index has a matching transform, so a short array
		// leaves it where it was.
		activeSelection = (int)GameDataCache.activeBike;
		if (bikeTransforms.Length > activeSelection){
			glowObj.localPosition = new Vector3(bikeTransforms[activeSelection].localPosition.x,
													bikeTransforms[activeSelection].localPosition.y,
														glowObj.localPosition.z);
		}
	}
	
	public override void MouseUp(string buttonName){
		if (!enabledBikeSelect){ return; }
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		
		// Bike buttons are named from the digit 1, so '1' (character code 49) gives bike 0 and
		// "3..." gives bike 2.
		int bikeSelected = buttonName[0] - 49;
		
		if (buttonName == "NextButton"){ bikeSelected = activeSelection; }
		
		if (gameDataCache.IsBikeUnlocked(bikeSelected)){
			GameDataCache.activeBike = (eBikeTypes)bikeSelected;
			
			endBikeObject.gameObject.SetActive(false);
			
			// ADVERT			
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigTopRight);
			gameTransition.StartNextLevel(nextLevelToLoad);
		}else{			
			enabledBikeSelect = false;
			BikeSelector.AttemptToPurchaseBike(bikeSelected, () =>{
				enabledBikeSelect = true;
			}, false);
			
		}
	}
}
