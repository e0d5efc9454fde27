/*
 * On trigger contact with a live player body, it adds addSpeed to the body's horizontal velocity
 * and plays the boing clip at a random pitch.
 */
using UnityEngine;

public class Bumper : MonoBehaviour {
	public float addSpeed;
	public AudioClip boing;
	// Use this for initialization
	void Start () {	
	}	

	// Update is called once per frame
	void Update () {
	}
	void OnTriggerStay2D(Collider2D col) {
		int playerID;
		// Only one-character names are read as player indices (0–9), and OnTriggerStay2D adds the
		// speed again on every physics step of the overlap.
		if (col.name.Length == 1) {
			if (int.TryParse(col.name, out playerID)) {
				BodyScript body = Game.bodies[playerID];
				if (!body.dead) {
					body.GetComponent<Rigidbody2D>().velocity = new Vector2(addSpeed + body.GetComponent<Rigidbody2D>().velocity.x, body.GetComponent<Rigidbody2D>().velocity.y);
					GetComponent<AudioSource>().Stop();
					GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.10f);
					GetComponent<AudioSource>().PlayOneShot(boing);
				}
			}
		}
	}
}
