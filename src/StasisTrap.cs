using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// A hovering trap that blinks its texture every 0.5 s until a player (a one-character name) or the
/// ball hits it. It then spawns its effect, hides itself and removes its own collider and
/// rigidbody. For time seconds after that, every body within radius is held kinematic. The object
/// deletes itself after 100 s. On a restart, an active trap frees the bodies it caught and deletes
/// its effect and itself.
/// </summary>
public class StasisTrap : MonoBehaviour {
	public GameObject visualEffectPrefab;
	GameObject visualEffect;
	public Texture2D texOn;
	public Texture2D texOff;
	bool texState;
	public float radius;
	public float time;
	public float floatingHeight;
	public float floatingForce;
	List<Rigidbody2D> caughtRigidbodies;
	bool activated;
	float endtime;
	
	void Awake () {
		texState = false;
		caughtRigidbodies = new List<Rigidbody2D>();
	}
	
	// Use this for initialization
	void Start () {
		Game.itself.RestartEvent += Terminate;
		StartCoroutine(SwitchTexState());
		GameObject.Destroy(gameObject, 100);
	}
	
	void FixedUpdate() {
		if (activated) {
			// The previous step's catch is released before a new query, so bodies that left the
			// circle are not left frozen; on the final step nothing is refrozen.
			foreach (Rigidbody2D r in caughtRigidbodies.ToArray()) {
				if (r)
					r.isKinematic = false;
			}
			if (Time.time > endtime) {
				activated = false;
				// Only this component is removed; the effect object stays.
				Destroy(this);
			} else {
				Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius);
				caughtRigidbodies.Clear();
				foreach (Collider2D c in cols) {
					// Colliders without a Rigidbody2D add null here, and the check below skips
					// those entries.
					Rigidbody2D r = c.GetComponent<Rigidbody2D>();
					caughtRigidbodies.Add(r);
				}
				foreach (Rigidbody2D r in caughtRigidbodies.ToArray()) {
					if (r)
						r.isKinematic = true;
				}
			}
		} else {
			RaycastHit2D rh = Physics2D.Linecast(transform.position + new Vector3(0, -0.4f), transform.position + new Vector3(0, -floatingHeight));
			if (rh.collider != null) {
				// The lift grows as the ground gets nearer. Example: with floatingHeight 2 and a
				// hit at 0.5, the force is 0.75 of floatingForce. With no hit, no force is
				// applied.
				GetComponent<Rigidbody2D>().AddForce(new Vector3(0, floatingForce * (floatingHeight - rh.distance) / floatingHeight));
			}
		}
	}
	
	void Terminate () {
		// Traps that have not been triggered ignore a restart.
		if (activated == false) return;
		foreach (Rigidbody2D r in caughtRigidbodies.ToArray()) {
			if (r)
				r.isKinematic = false;
		}
		Destroy(visualEffect);
		Destroy(gameObject);
	}
	
	void OnDestroy () {
		Game.itself.RestartEvent -= Terminate;
	}
	
	void OnCollisionEnter2D (Collision2D collision) {
		if (activated == true) return;
		if (collision.collider.name.Length == 1 || collision.collider.name == "Ball(Clone)") {
			visualEffect = Instantiate(visualEffectPrefab, new Vector3(transform.position.x, transform.position.y, -9), Quaternion.identity) as GameObject ;
			activated = true;
			endtime = Time.time + time;
			this.StopAllCoroutines();
			GetComponent<Renderer>().enabled = false;
			Destroy(GetComponent<BoxCollider2D>());
			Destroy(GetComponent<Rigidbody2D>());
			
			// Calling this at once freezes nearby bodies in the same step as the collision,
			// instead of waiting for the next physics step.
			FixedUpdate();
		}
	}
	
	IEnumerator SwitchTexState () {
		while (true) {
			GetComponent<Renderer>().material.mainTexture = (texState == true) ? texOn : texOff;
			texState = !texState;
			yield return new WaitForSeconds(0.5f);
		}
	}
}
