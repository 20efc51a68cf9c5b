using UnityEngine;

/// <summary>
/// One bike. With a wheel on the ground the throttle pushes the body forward and the brake pushes
/// it back; in the air they lean it back or forward. The stunt handler is fed every frame.
/// </summary>
public class PlayerController : MonoBehaviour {
	public Rigidbody body;
	public CollisionCount playerCollisionCount;		// the rider's head
	public CollisionCount backWheel;
	public CollisionCount frontWheel;
	public StuntHandler stuntHandler;
	public AudioSource engineSound;
	
	public float acceleration = 4.0f;
	public float maxSpeed = 8.0f;
	public float brakePower = 6.0f;
	// Radians per second, counter-clockwise (leaning back) positive.
	public float leanSpeed = 2.0f;
	
	public bool throttle;
	public bool brake;
	
	bool hasControl = true;
	
	void Start() {
		SetSoundOn(!SoundController.Instance.soundIsMuted);
	}
	
	void Update() {
		bool backDown = backWheel.Count > 0;
		bool frontDown = frontWheel.Count > 0;
		// -180..180, positive when the front is up.
		float angle = Mathf.DeltaAngle(0, body.transform.eulerAngles.z);
		
		if(backDown || frontDown) {
			Vector3 forward = body.transform.right;
			float speed = Vector3.Dot(body.velocity, forward);
			
			if(hasControl && throttle && speed < maxSpeed) {
				body.AddForce(forward * acceleration, ForceMode.Acceleration);
			}
			// The brake slows the bike, then backs it up slowly.
			if(hasControl && brake && speed > -maxSpeed / 2) {
				body.AddForce(forward * -brakePower, ForceMode.Acceleration);
			}
			
			// On both wheels the bike stays as it is; on one wheel it tips back down to level.
			body.angularVelocity = new Vector3(0, 0, (backDown && frontDown) ? 0 : -angle * Mathf.Deg2Rad * 4);
		}
		else if(hasControl && (throttle || brake)) {
			body.angularVelocity = new Vector3(0, 0, throttle ? leanSpeed : -leanSpeed);
		}
		
		if(stuntHandler != null) {
			stuntHandler.UpdateStunt(angle, backDown, frontDown);
		}
	}
	
	public void SetSoundOn(bool on) {
		if(on) {
			engineSound.Play();
		}
		else {
			engineSound.Stop();
		}
	}
	
	public void BlowUpBike() {
		hasControl = false;
		
		// The explosion is a child, so it goes with the bike when a new one is made.
		GameObject explosionObj = (GameObject) Instantiate(Resources.Load("Prefabs/Explosion"), body.transform.position, Quaternion.identity);
		explosionObj.transform.parent = transform;
		explosionObj.GetComponent<tk2dSpriteAnimator>().Play("ExplosionAnimation");
	}
	
	public void FinishedLevel() {
		hasControl = false;
	}
	
	/// <summary>
	/// Places the body upright and still at the position.
	/// </summary>
	public void ResetToPosition(Vector3 position) {
		body.transform.position = position;
		body.transform.rotation = Quaternion.identity;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}
}
