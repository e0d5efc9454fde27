/*
 * On spawn it schedules its own destruction and, when dismemberment is enabled, dismembers every
 * body within killDist. It starts a slow-motion ramp if four or more bodies were hit and
 * Game.mutex is free, and it pushes every Rigidbody2D away with an impulse that falls off with
 * distance. OnDestroy restores audio pitch and timeScale.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
	public float time;
	public float force;
	public float killDist;

	// Use this for initialization
	void Start () {	
		Destroy (gameObject, time);
		// Squaring lets the check compare against sqrMagnitude without a square root; a killDist
		// of 3 becomes 9.
		killDist *= killDist;
		int countGibs = 0;
		foreach (BodyScript bs in FindObjectsOfType<BodyScript> ()) {
			if (Game.options.dism) {
				if ((bs.transform.position - transform.position).sqrMagnitude < killDist) {
					bs.Dismember ();
					countGibs ++;
				}
			}
		}
		if (countGibs >= 4 && !Game.mutex) {
			StartCoroutine(Slowmotion());
		}
		foreach(Rigidbody2D forcible in FindObjectsOfType<Rigidbody2D>()) {
			Vector2 forceVector = -transform.position + forcible.transform.position;
			// A zero offset is skipped because the impulse divides by the distance.
			if (forceVector.sqrMagnitude == 0f) {
				continue;
			}
			if (forcible.name == "Ball(Clone)") {
				// The ball gets 1/200 of the normal impulse.
				forcible.AddForce(forceVector.normalized * force/forceVector.magnitude/200f, ForceMode2D.Impulse);
				continue;
			}
			// The impulse size is force divided by distance, so force 10 at distance 2 gives 5.
			forcible.AddForce(forceVector.normalized * force/forceVector.magnitude, ForceMode2D.Impulse);
		}
	}
	IEnumerator Slowmotion () {
		Game.mutex = true;

		AudioSource thisAudio = GetComponent<AudioSource> ();
		AudioSource musicAudio = MusicSwapper.itself.GetComponent<AudioSource> ();
		// WaitForSeconds uses scaled time.
		yield return new WaitForSeconds (0.1f);
		float timeScale = 0.05f;
		Time.timeScale = timeScale;
		thisAudio.pitch = timeScale;
		musicAudio.pitch = timeScale;
		yield return new WaitForSeconds (0.025f);
		while (true) {
			// The ramp starts at 0.05 and adds 0.05 per frame, reaching 1 after about 19 frames
			// with audio pitch kept equal to timeScale.
			timeScale += 0.05f;
			if (timeScale >= 1) {
				timeScale = 1;
				thisAudio.pitch = timeScale;
				musicAudio.pitch = timeScale;
				Time.timeScale = timeScale;
				break;
			}
			thisAudio.pitch = timeScale;
			musicAudio.pitch = timeScale;
			Time.timeScale = timeScale;
			yield return new WaitForEndOfFrame();
		}
		Game.mutex = false;
	}
	void Terminate() {
		Game.mutex = false;
	}
	/// <summary>
	/// This resets time and pitch even if the ramp is still running when the timed destroy fires.
	/// </summary>
	void OnDestroy() {
		GetComponent<AudioSource> ().pitch = 1;
		MusicSwapper.itself.GetComponent<AudioSource> ().pitch = 1;
		Time.timeScale = 1;
	}
}
