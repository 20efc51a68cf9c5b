using UnityEngine;

public class LevelSelectMenuHandler : AVButtonHandler {
	public SoundController soundControl;
	public ScreenTransition screenToShow;
	public ScreenTransition screenToHide;
	public AVScrollPage scrollPage;
	
	float lastTouchDownPos;
	
	void Start () {
		scrollPage.nearestObjectChanged += new EventNearestObject(NearestObjectChanged);
	}
	
    // This event is raised off the back of a nearest object changed event on the scroll page.
    void NearestObjectChanged(Transform trans, int index)
    {
		// Saved so reopening level select scrolls back to the same page.
		GameDataCache.lastGridIndex = index;
    }
	
	void OnEnable() {
		scrollPage.MoveToIndex(GameDataCache.lastGridIndex, false);
	}
	
	public override void MouseDown(string buttonName) {
		lastTouchDownPos = scrollPage.transform.position.x;
	}
	
	public override void MouseUp(string buttonName) {
		//there was a decimal accuracy problem with the below evaluation so I switched it so we were checking less than a float rather than greater than 0
		if(Mathf.Abs(scrollPage.transform.position.x - lastTouchDownPos) < 0.2f) {
        	soundControl.PlayClipImmediatley(SoundController.ClipName.click);
	        screenToHide.HideScreen();
	        screenToShow.ShowScreen(buttonName);
		}
    }
}
