/*
 * Tracks whether the feet touch anything outside layer 18: any contact sets collided, and leaving
 * a contact clears it on the next FixedUpdate.
 */
using UnityEngine;

public class Feet : MonoBehaviour {
	// Use this for initialization
	void Start () {
		gameObject.AddComponent<AudioSource> ();
	}

	public bool collided = true;
	bool decollide;
	void OnCollisionEnter2D (Collision2D col) {
		if (col.collider.gameObject.layer != 18)
			collided = true;
	}
	void OnCollisionExit2D (Collision2D col) {
		if (col.collider.gameObject.layer != 18)
			decollide = true;
	}
	void OnCollisionStay2D (Collision2D coll) {
		if (coll.collider.gameObject.layer != 18)
			collided = true;
	}
	void FixedUpdate() {
		if (decollide) {
			decollide = false;
			// If another contact persists, OnCollisionStay2D sets collided back to true after the
			// physics step.
			collided = false;
		}
	}
}
