using UnityEngine; 
/// <summary>
/// Holds a Plane transform reference; Start and Update have empty bodies.
/// </summary>
public class PrticleCollisionSetter : MonoBehaviour {
	public Transform Plane;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
