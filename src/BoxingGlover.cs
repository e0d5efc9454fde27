/*
 * A pickup that spawns its pop effect on start and drifts toward height 5 each frame. It removes
 * itself once Game.pretime is no longer -1 or Game.isArmless is set. When a live player's body
 * touches it, it attaches one glove prefab to each arm of that player and then destroys itself.
 */
using UnityEngine;

public class BoxingGlover : MonoBehaviour {
	public GameObject glovePref;
	public GameObject pop;
	// Use this for initialization
	void Start () {
		Instantiate (pop, transform.position, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
		// A lerp factor of 0.2 * deltaTime covers a fraction of the remaining gap each frame, so
		// the drift slows near y = 5 while x stays unchanged.
		transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, 5, -2), 0.2f * Time.deltaTime);
		if (Game.pretime != -1) {
			Destroy (gameObject);
		}
		if (Game.isArmless) {
			Destroy(gameObject);
		}
	}
	void OnTriggerStay2D(Collider2D coll) {
		if (Game.isArmless)
			return;
		int playerNumber;
		// Only colliders that have a Rigidbody2D and a numeric object name count as player bodies,
		// and that number indexes Game.bodies.
		if (coll.gameObject.GetComponent<Rigidbody2D>() != null) {
			if (int.TryParse(coll.name, out playerNumber)) {
				if (!Game.bodies[playerNumber].dead) {
					GameObject p = (GameObject) Instantiate(glovePref);
					p.transform.parent = Game.bodies[playerNumber].leftArm.transform;
					// The y scale 4/4.5f is float division (about 0.889), and the right glove
					// below negates x to mirror the sprite.
					p.transform.localScale = new Vector3(4f, 4/4.5f, 1);
					p.transform.localPosition = new Vector3(0.2f, -0.545f, -0.1f);
					p.transform.localRotation = Quaternion.identity;
					// The layer is offset by the player index, so both gloves land on that
					// player's own layer.
					p.layer = 8 + playerNumber;
					p = (GameObject) Instantiate(glovePref);
					p.transform.parent = Game.bodies[playerNumber].rightArm.transform;
					p.transform.localScale = new Vector3(-4f, 4/4.5f, 1);
					p.transform.localPosition = new Vector3(-0.2f, -0.545f, -0.1f);
					p.transform.localRotation = Quaternion.identity;
					p.layer = 8 + playerNumber;
					// Destroying the pickup here stops later trigger callbacks from handing out
					// another pair of gloves.
					Destroy(gameObject);
				}
			}
		}
	}
}
