/*
 * Runs the pause menu. ShowPauseLayer moves the banner, shows this layer and hides the HUD. Any
 * button release closes the layer, restores the HUD and resumes time through LevelControl, then
 * acts on the button name. Resume only moves the banner; Restart also resets the level with lives
 * restored; Levels switches to menu music, hides the game screen, stops camera following and shows
 * level select.
 */
using UnityEngine;

public class PauseHandler : AVButtonHandler {	
	public LevelControl levelControl;
	public GameTransition gameTransition;
	public SoundController soundControl;
	public GameObject levelSelect;
	public GameObject hud;
	public AdvertHandler bannerHandler;
	
	public void ShowPauseLayer() {
		bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigBottomCenter);
		gameObject.SetActive(true);
		hud.SetActive(false);
	}
	
	public override void MouseUp(string buttonName) {
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		gameObject.SetActive(false);
		hud.SetActive(true);
		levelControl.ResumeGame();
		if(buttonName == "1. Resume") {
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigTopRight);
		}
		else if(buttonName == "2. Restart") {
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigTopRight);
			levelControl.ResetGame(true);
		}
		else if(buttonName == "3. Levels") {
			soundControl.PlayMenuMusic();
			
			bannerHandler.ShowBannerWithConfig(AVAdPositionConfiguration.eAdConfigBottomCenter);
			gameTransition.HideScreen();
			CameraFollow2D camControl = Camera.main.GetComponent<CameraFollow2D>();
			if(camControl != null) {
				camControl.SetFollowTarget(false, true);
			}
			
			levelSelect.SetActive(true);
		}
	}
}
