using UnityEngine;

/// <summary>
/// One screen of the game. Showing and hiding switch its object on and off.
/// </summary>
public class ScreenTransition : MonoBehaviour {
	
	public virtual void ShowScreen(string level = null) {
		gameObject.SetActive(true);
	}
	
	public virtual void HideScreen(string level = null) {
		gameObject.SetActive(false);
	}
}
