/*
 * Game ball with a short "superfly" mode. SuperFlyActivate saves the mass, sets it to 6, and opens
 * a half-second window. During that window, each frame sweeps a radius-1 circle along the ball's
 * motion for the frame. Any living body hit there is dismembered, and the game freezes for 0.3
 * real seconds with a punch sound and camera shake. The mode ends when the window expires or the
 * ball nearly stops, and the saved mass is restored.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	public AudioClip punch;
	public bool superfly;
	public float superflyTime;
	private float _mass;
	private float pause;
	CameraScript.ShakeObject myShakeObject;

	public void SuperFlyActivate()
	{
		// The mass is saved only here, so calling this again mid-superfly would overwrite the
		// saved value with 6.
		_mass = GetComponent<Rigidbody2D>().mass;
		GetComponent<Rigidbody2D>().mass = 6;
		superfly=true;
		superflyTime=Time.time+0.5f;
	}
	// Use this for initialization
	void Start () {
		Camera.main.GetComponent<CameraScript>().ball = gameObject;
		Game.itself.RestartEvent += Terminate;
	}
	
	// Update is called once per frame
	void Update () {
		if(superfly){
			// Unscaled time is used because Time.time stops advancing while timeScale is 0.
			if(pause>Time.unscaledTime)return;
			Time.timeScale=1;
			if(myShakeObject!=null)
				myShakeObject.Clear();
			bool hitted=false;
			foreach(var hit in Physics2D.CircleCastAll(transform.position, 1, GetComponent<Rigidbody2D>().velocity*Time.deltaTime, (GetComponent<Rigidbody2D>().velocity*Time.deltaTime).magnitude)){
				int playerNumber;
				// Only single-digit collider names map to entries in Game.bodies; dead bodies are
				// skipped so they are not hit twice.
				if(hit.collider.name.Length==1 && int.TryParse(hit.collider.name, out playerNumber) && !Game.bodies[playerNumber].dead){
					Game.bodies[playerNumber].Dismember();
					Time.timeScale=0;
					GetComponent<AudioSource>().PlayOneShot(punch);
					pause=Time.unscaledTime+0.3f;
					hitted=true;
				}
			}
			if(hitted)
				myShakeObject = CameraScript.itself.AddShake(this, true, 0.25f);
			// superflyTime is measured in scaled time, so freeze pauses lengthen the real duration
			// of the window.
			if(superflyTime<Time.time || GetComponent<Rigidbody2D>().velocity.sqrMagnitude<1){
				Time.timeScale=1;
				if(myShakeObject!=null)
					myShakeObject.Clear();
				superfly=false;
				GetComponent<Rigidbody2D>().mass=_mass;
			}
		}
	}
	void FixedUpdate()
	{
		// Unity's Mathf.Sign returns 1 for zero, so a stationary ball gets nudged to the right.
		if(GetComponent<Rigidbody2D>().velocity.sqrMagnitude<1)
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0.1f*Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x), 0));
	}

	void Terminate()
	{
		// Clears any camera shake left by a hit when the game restarts.
		if(myShakeObject!=null)
			myShakeObject.Clear();
	}

	void OnDestroy()
	{
		Game.itself.RestartEvent -= Terminate;
	}
	void OnCollisionEnter2D(Collision2D col){
	}
}
