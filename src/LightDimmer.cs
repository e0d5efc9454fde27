using UnityEngine;
/// <summary>
/// With the graphics option on, this enables the light and lowers its intensity by speed each
/// second; otherwise it deletes the object.
/// </summary>
public class LightDimmer : MonoBehaviour {
	public float speed;
	// Use this for initialization
	void Start () {
		if (!Game.options.graphics) {
			Destroy(gameObject);
			return;
		}
		GetComponent<Light>().enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Light>().intensity -= speed * Time.deltaTime;
	}
}
