/*
 * Start and Update have empty bodies, so this behaviour adds nothing.
 */
using UnityEngine;

public class Intro : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
