using UnityEngine;

/// <summary>
/// A blinking mine that explodes, kicking the camera, when anything not on layer 4 collides with
/// it. It is removed when Game.pretime is not -1.
/// </summary>
public class Mine : MonoBehaviour {
	public Texture2D mineOn;
	public Texture2D mineOff;
	public GameObject explosion;
	public GameObject minePop;
	public GameObject bloom;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.mainTexture = mineOn;
		Instantiate(minePop, transform.position, Quaternion.identity);
		// The bloom uses alpha 192 out of 255.
		bloom.GetComponent<Renderer>().material.SetColor("_Color", new Color32(255, 255, 255, 192));
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.pretime != -1)
			Destroy (gameObject);
	}
	
	int counter;
	bool texState;
	void FixedUpdate () {
		counter++;
		// The counter must reach 26 before the state toggles, so with a 0.02 s fixed step the mine
		// blinks about every 0.52 s.
		if (counter > 25) {
			counter = 0;
			GetComponent<Renderer>().material.mainTexture = texState ? mineOn : mineOff;
			bloom.GetComponent<Renderer>().enabled = texState;
			texState = !texState;
		}
	}

	void OnCollisionEnter2D (Collision2D col) {
		if (col.gameObject.layer != 4) {
			Instantiate(explosion, transform.position, Quaternion.identity);
			CameraScript.itself.KickCamera(3);
			Destroy(gameObject);
		}
	}
}
