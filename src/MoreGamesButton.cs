/*
 * Enlarges the button by 10% while it is pressed and opens the more-games store page on press; the
 * static MoreGamesPressed is also called from the main menu.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour {
	Vector3 normalScale;
	Vector3 largeScale;
	
	// Use this for initialization
	void Start () {
	    normalScale = transform.localScale;
	    largeScale = normalScale * 1.1f;
	}
	
	void OnMouseDown () {
	    transform.localScale = largeScale;
	    MoreGamesPressed();
	}
	
	public static void MoreGamesPressed () {
		Debug.Log("MORE GAMES");
	    CustomAppStorePage.Instance.ShowMoreGamesAppStore();
	}
	
	void OnMouseUp () {
	    transform.localScale = normalScale;
	}
}
