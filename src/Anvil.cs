/*
 * Heavy falling object that is given a large downward push on start. Each collision shakes the
 * camera and plays a hit sound, both scaled by squared impact speed. Hard hits also spawn sparks
 * and count contacts per body. On the next physics step, any body with five or more counted
 * contacts is dismembered. The first collision schedules a puff and removal, and a restart removes
 * the object immediately.
 */
using UnityEngine;
using System.Collections;

public class Anvil : MonoBehaviour {
	public GameObject sparkles;
	public GameObject disappearPuff;
	public float soundMultiplier;
	public float afterCollideLifetime;
	public AudioClip kickSound;
	private bool collided;
	/// <summary>
	/// Contact counts for each body, indexed by the digit in its collider name; FixedUpdate clears
	/// them.
	/// </summary>
	private int[] points=new int[10];
	void Start () {
		Game.itself.RestartEvent += RestartDestroy;
		GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -5000000f));
	}

	IEnumerator LegalDestroy(){
		yield return new WaitForSeconds(afterCollideLifetime);
		Instantiate (disappearPuff, transform.position-transform.up*0.91f, transform.rotation);
		Destroy(this.gameObject);
	}
	void FixedUpdate () {
		for (int i = 0; i < points.Length; i++) {
			if (points[i]>=5)
				Game.bodies[i].Dismember();
		}
		points = new int[10];
	}

	void RestartDestroy()
	{
		Destroy(this.gameObject);
	}

	void OnCollisionEnter2D(Collision2D collision){
		float f = collision.relativeVelocity.sqrMagnitude;
		// For example, f = 5000 gives a shake of 0.4, and anything at or above 12500 is clamped to
		// 1.
		CameraScript.itself.KickCamera(Mathf.Clamp(f*0.00008f, 0, 1));
		GetComponent<AudioSource> ().PlayOneShot (kickSound, f * soundMultiplier);
		GetComponent<AudioSource> ().pitch = Random.Range (0.9f, 1f);
		if (f > 700) {
			for(int i=0;i<collision.contacts.Length && i<5;i++)
				Instantiate(sparkles, collision.contacts[i].point, Quaternion.identity);
			for(int i=0;i<collision.contacts.Length;i++){
				var n = collision.contacts[i].collider.name;
				if(n.Length==1){
					// Subtracting 48, the code of '0', turns a collider named "3" into index 3.
					points[n[0]-48]++;
				}
			}
		}
		if(!collided){
			collided = true;
			StartCoroutine(LegalDestroy());
		}
	}

	void OnDestroy()
	{
		Game.itself.RestartEvent -= RestartDestroy;
	}
}
