/*
 * A level pickup. SetTypeString chooses coin, mine or health from a sprite file name and sizes the
 * trigger collider; a mine also gets a hidden explosion animation beside it. Entering a trigger
 * tagged PickupCollider disables the collider, hides the object and raises a one-shot reward flag,
 * which LevelControl reads each frame through HasRewardToCollect. ResetObject restores the pickup
 * for a respawn.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour {
	public ePickupTypes pickupType;
	private bool rewardNeedsCollecting;
	
	private tk2dSpriteAnimator explosion;
	
	public bool visible = true;
	
	public void SetTypeString(string input) {
		// Unrecognised names leave pickupType and the collider radius unchanged.
		if(input == "pickup_token.png") {			
			pickupType = ePickupTypes.ePickupCoin;
			GetComponent<SphereCollider>().radius = 0.235f;
		}
		else if(input == "pickup_mine.png") {
			pickupType = ePickupTypes.ePickupMine;
			
			GameObject explosionObj = (GameObject) Instantiate(Resources.Load("Prefabs/Explosion"), Vector3.zero, Quaternion.identity);
			explosionObj.transform.parent = transform.parent;
			// The explosion is a sibling placed at z -0.2 in front, so it stays visible after this
			// object is deactivated.
			explosionObj.transform.localPosition = transform.localPosition + new Vector3(0f, 0f, -0.2f);
			explosionObj.SetActive(false);
			explosionObj.name = "mine explosion";
			explosion = explosionObj.GetComponent<tk2dSpriteAnimator>();
			explosion.playAutomatically = false;
			
			GetComponent<SphereCollider>().radius = 0.44f;
		}
		else if(input == "pickup_health.png") {
			pickupType = ePickupTypes.ePickupHealth;
			GetComponent<SphereCollider>().radius = 0.21f;
		}
	}
	
	public void ResetObject() {
        collider.enabled = true;
		
		visible = true;
		rewardNeedsCollecting = false;
		gameObject.SetActive(true);
		
		if(pickupType == ePickupTypes.ePickupMine) {
			explosion.gameObject.SetActive(false);
			explosion.Stop();
		}
	}
	
	public ePickupTypes HasRewardToCollect() {
		if(rewardNeedsCollecting) {
			rewardNeedsCollecting = false;
			return pickupType;
		}
		return ePickupTypes.ePickupNone;
	}
	
	private void PlayActivatedAnimation() {
		visible = false;
		gameObject.SetActive(false);
		if(pickupType == ePickupTypes.ePickupMine) {
			explosion.gameObject.SetActive(true);
			explosion.Play("ExplosionAnimation");
		}
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "PickupCollider") {
			collider.enabled = false;
			rewardNeedsCollecting = true;
			
			PlayActivatedAnimation();
		}
	}
}
