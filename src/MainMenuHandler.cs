/*
 * Handles the main menu buttons: each release plays a click and dispatches on the button name to
 * show the next screen, open more games, or open the Google Play achievements, leaderboards or
 * sign-in. The Google Play buttons and the login button are kept mutually exclusive. Their state
 * is set from the sign-in status whenever the menu is enabled, and again from the sign-in
 * callback's result.
 */
using UnityEngine;

public class MainMenuHandler : AVButtonHandler { 
	public SoundController soundControl;
	public ScreenTransition screenToShow;
	public ScreenTransition screenToHide;
	public GameObject[] GooglePlayButtons;
	public GameObject GooglePlayLoginButton;
	
	public void LoginToGooglePlay() {
		AVGooglePlayInterface.Instance.SignIn( delegate( bool success ) {
			for(int i=0; i<GooglePlayButtons.Length; i++) {
				GooglePlayButtons[i].SetActive(success);
			}
			GooglePlayLoginButton.SetActive(!success);
		});
	}
	
	void OnEnable() {
		bool googleIsLoggedIn = AVGooglePlayInterface.IsSignedIn();
		
		for(int i=0; i<GooglePlayButtons.Length; i++) {
			GooglePlayButtons[i].SetActive(googleIsLoggedIn);
		}
		GooglePlayLoginButton.SetActive(!googleIsLoggedIn);
	}
		
	public override void MouseUp(string buttonName) {
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		
		//menu
		if(buttonName == "LetsGo") {
			screenToHide.HideScreen();
	        screenToShow.ShowScreen();
		}
		else if(buttonName == "MoreGames") {
			MoreGamesButton.MoreGamesPressed();
		}
		else if(buttonName == "Achievements") {
			AVGooglePlayInterface.ShowAchievements();
		}
		else if(buttonName == "Leaderboards") {
			AVGooglePlayInterface.ShowLeaderboards();
		}
		else if(buttonName == "SignIn") {
			LoginToGooglePlay();
		}
	}
}
