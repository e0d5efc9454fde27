/*
 * A pickup that spawns its pop effect, drifts toward y 5, z -2, and disappears once Game.pretime
 * is not -1. The first living player to touch it gets an InvisibilityComponent on its head.
 */
using UnityEngine;

public class Invisibility : MonoBehaviour {
	public GameObject pop;
	public AudioClip popSound;
	// Use this for initialization
	void Start () {
		Instantiate(pop, transform.position, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 5, -2), 0.2f * Time.deltaTime);
	
		if (Game.pretime != -1)
			Destroy(gameObject);
	}
	
	void OnTriggerStay2D (Collider2D coll) {
		int i;
		// The toucher must carry a Rigidbody2D and have a name that parses as an integer, which is
		// then used as its index into Game.bodies.
		if (coll.gameObject.GetComponent<Rigidbody2D>() != null && int.TryParse(coll.name, out i)) {
			if (Game.bodies[i].dead == false) {
				InvisibilityComponent ic = Game.bodies[i].head.AddComponent<InvisibilityComponent>();
				ic.popSound = popSound;
				Destroy(gameObject);
			}
		}
	}
}
