/*
 * Toggles a local mute flag on each release, passes it to the sound controller and swaps the
 * sprite that Update fetches.
 */
using UnityEngine;

public class MuteButton : AVButtonHandler {
	public SoundController soundControl;
	tk2dSprite sprite;
	
	bool soundIsMuted = false;
	
	void Update () {
		sprite = GetComponent<tk2dSprite>();
	}
	
	public override void MouseUp(string buttonName) {
		soundIsMuted = !soundIsMuted;
        soundControl.SetSoundMuted(soundIsMuted);
		if(soundIsMuted == true) {
			sprite.SetSprite("btn_muted");
		}
		else {
			sprite.SetSprite("btn_mute");
		}
	}
}
