using UnityEngine;

/// <summary>
/// Plays the sound effects and the music. Effects are silent while sound is muted.
/// </summary>
public class SoundController : MonoBehaviour {
	public enum ClipName {
		click,
		whistle,
		coinPickup,
		healthPickup,
		mineExplosion,
		bikeExplosion,
		finishRace,
		loseRace,
		bounce,
		noStar
	}
	
	public static SoundController Instance;
	
	public bool soundIsMuted;
	
	/// <summary>
	/// One clip per ClipName, in its order.
	/// </summary>
	public AudioClip[] clips;
	public AudioClip gameMusic;
	public AudioClip menuMusic;
	public AudioSource effectsSource;
	public AudioSource musicSource;
	
	void Awake() {
		Instance = this;
	}
	
	public void PlayClipImmediatley(ClipName clip) {
		if(!soundIsMuted) {
			effectsSource.PlayOneShot(clips[(int)clip]);
		}
	}
	
	public void PlayGameMusic() {
		PlayMusic(gameMusic);
	}
	
	public void PlayMenuMusic() {
		PlayMusic(menuMusic);
	}
	
	public void SetSoundMuted(bool muted) {
		soundIsMuted = muted;
		musicSource.mute = muted;
	}
	
	void PlayMusic(AudioClip music) {
		musicSource.clip = music;
		musicSource.loop = true;
		musicSource.Play();
	}
}
