/*
 * On button release, plays a click, hides the instructions screen and shows the target screen,
 * passing along the level name read from the instructions screen before it is hidden.
 */
using UnityEngine;

public class LevelLauncher : AVButtonHandler {
	public SoundController soundControl;
	public ScreenTransition screenToShow;
	public InstructionsTransition screenToHide;
	private bool hasStarted = false;
	private bool touchScreenFound = true;
	
	public override void MouseUp(string buttonName) {
        LaunchLevel();
    }

	private void LaunchLevel() {
		string output = screenToHide.levelToLoad;
		soundControl.PlayClipImmediatley(SoundController.ClipName.click);
		screenToHide.HideScreen();
		screenToShow.ShowScreen(output);
	}
}
