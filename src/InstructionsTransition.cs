using UnityEngine;

/// <summary>
/// The instructions screen, shown with the level that its Start button launches.
/// </summary>
public class InstructionsTransition : ScreenTransition {
	public string levelToLoad;
	
	public override void ShowScreen(string level = null) {
		levelToLoad = level;
		base.ShowScreen(level);
	}
}
