/*
 * A pickup that spawns its pop effect and drifts toward height 5, and it is removed when
 * Game.isHeadless is set or Game.pretime is no longer -1. A live player touching it gets a
 * FuzComponent on their head, configured from this pickup's fields.
 */
using UnityEngine;

public class Fusrodater : MonoBehaviour {
	public GameObject pop;
	public GameObject fuzrodahSplash;
	public GameObject headPrefab;
	public AudioClip fuzrodahSound;
	public AudioClip deniedSound;
	public float fuzroforce;
	// Use this for initialization
	void Start () {	
		Instantiate (pop, transform.position, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, 5, -2), 0.2f * Time.deltaTime);
		if (Game.isHeadless) {
			Destroy (gameObject);
		}
		if (Game.pretime != -1) {
			Destroy (gameObject);
		}
	}
	void OnTriggerStay2D(Collider2D coll) {
		// Pickup is ignored while another effect holds Game.mutex.
		if (Game.mutex)
			return;
		int PlayerNumber;
		if (coll.gameObject.GetComponent<Rigidbody2D>() != null) {
			if (int.TryParse(coll.name, out PlayerNumber)) {
				if (!Game.bodies[PlayerNumber].dead) {
					// FuzComponent reads the player index from the first character of the head's
					// name, so that name must start with the player's digit.
					FuzComponent fuzRoDah = Game.bodies[PlayerNumber].head.AddComponent<FuzComponent>();
					fuzRoDah.fuzrodahSplash = fuzrodahSplash;
					fuzRoDah.headPrefab = headPrefab;
					fuzRoDah.fuzrodahSound = fuzrodahSound;
					fuzRoDah.deniedSound = deniedSound;
					fuzRoDah.fuzroforce = fuzroforce;
					Destroy(gameObject);
				}
			}
		}
	}
}
