/*
 * Runs a shout on one player's head. Start reads the player index, subscribes to that player's
 * DeadEvent and the game's RestartEvent, and starts FuzRoDah. FuzRoDah holds Game.mutex, slows
 * time, and spawns a head copy for the camera to follow, then pushes every opposing body sideways
 * and restores time. If the player dies while it is working, Denied takes over; a restart runs
 * Terminate, which undoes time, camera and pitch. OnDestroy unsubscribes both handlers.
 */
using UnityEngine;
using System.Collections;

public class FuzComponent : MonoBehaviour {
	public GameObject fuzrodahSplash;
	public GameObject headPrefab;
	GameObject headObject;
	public AudioClip fuzrodahSound;
	public AudioClip deniedSound;
	public float fuzroforce;
	bool working;
	int localPlayerNumber;
	IEnumerator FuzRoDah() {
		Game.mutex = true;
		Time.timeScale = 0.1f;
		BodyScript localPlayer = Game.bodies [localPlayerNumber];
		// The head copy is offset by 0.1 toward the camera so it draws in front of the real head.
		headObject = Instantiate (headPrefab, localPlayer.head.transform.position + Vector3.back * 0.1f, localPlayer.head.transform.rotation) as GameObject;
		CameraScript.itself.SetTargetingObject (headObject, 7);
		headObject.GetComponent<AudioSource> ().PlayOneShot (fuzrodahSound);
		headObject.transform.parent = transform;
		// At timeScale 0.1, this 0.0768 s wait lasts about 0.77 s of real time.
		yield return new WaitForSeconds(0.0768f);
		Instantiate (fuzrodahSplash, localPlayer.head.transform.position, Quaternion.LookRotation (localPlayer.team ? Vector3.left : Vector3.right));
		foreach (BodyScript bs in Game.bodies) {
			if (bs.team != localPlayer.team) {
				// A team-true player pushes opponents toward negative x, and the splash faces the
				// same way.
				if (localPlayer.team) {
					bs.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (-fuzroforce, 0, 0), ForceMode2D.Impulse);
				} else {
					bs.GetComponent<Rigidbody2D> ().AddForce (new Vector3 (fuzroforce, 0, 0), ForceMode2D.Impulse);
				}
			}		
		}
		// Clearing working stops a later death from triggering Denied.
		working = false;
		CameraScript.itself.StopAnyTargeting ();
		Game.mutex = false;
		Time.timeScale = 1;
		headObject.GetComponent<Renderer> ().enabled = false;
		yield return new WaitForSeconds(1);
		Destroy (headObject);
		Destroy (this);
	}
	IEnumerator Denied () {
		Time.timeScale = 0.05f;
		CameraScript.itself.StopAnyTargeting ();

		MusicSwapper.itself.GetComponent<AudioSource> ().pitch = 0.05f;
		headObject.GetComponent<AudioSource> ().Stop ();
		headObject.GetComponent<AudioSource> ().PlayOneShot (deniedSound);
		// At timeScale 0.05, this wait lasts about 1.2 s of real time.
		yield return new WaitForSeconds (0.06f);
		MusicSwapper.itself.GetComponent<AudioSource> ().pitch = 1;
		Game.mutex = false;
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.8f);
		Destroy (headObject);
		Destroy (this);
	}
	void DeniedEvent() {
		if (working) {
			// Stopping the coroutines halts FuzRoDah before its push happens.
			StopAllCoroutines();
			StartCoroutine(Denied());
		}
	}

	void Terminate() {
		Time.timeScale = 1;
		Game.mutex = false;
		CameraScript.itself.StopAnyTargeting ();
		if (headObject != null){
			Destroy (headObject);
		}
		MusicSwapper.itself.GetComponent<AudioSource> ().pitch = 1;
		StopAllCoroutines ();
		Destroy (this);
	}

	void Start () {
		// Subtracting 48, the character code of '0', turns '3' into 3, so only single-digit
		// indices work.
		localPlayerNumber = gameObject.name [0] - 48;
		Game.bodies [localPlayerNumber].DeadEvent += new BodyScript.VoidDelegate (DeniedEvent);
		Game.itself.RestartEvent += new Game.VoidDelegate (Terminate);
		working = true;
		StartCoroutine (FuzRoDah ());
	}
	void OnDestroy () {
		// Removing a freshly created delegate works because delegate equality compares target and
		// method.
		Game.bodies [localPlayerNumber].DeadEvent -= new BodyScript.VoidDelegate (DeniedEvent);
		Game.itself.RestartEvent -= new Game.VoidDelegate (Terminate);
	}
}
