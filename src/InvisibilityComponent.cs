using UnityEngine;
/// <summary>
/// Hides all six renderers of one player's body, then restores them in OnDestroy. The component
/// removes itself after ten seconds, on a game restart, or when that body dies, whichever comes
/// first.
/// </summary>
public class InvisibilityComponent : MonoBehaviour {
	public AudioClip popSound;
	int localPlayerNumber;
	
	// Use this for initialization
	void Start () {
		Destroy(this, 10);
		// The player index is the first character of the host object's name read as a digit, e.g.
		// "3" gives 3.
		localPlayerNumber = name[0] - '0';
		BodyScript b = Game.bodies[localPlayerNumber];
		
		b.head.GetComponent<Renderer>().enabled = false;
		b.leftArm.GetComponent<Renderer>().enabled = false;
		b.rightArm.GetComponent<Renderer>().enabled = false;
		b.legFront.GetComponent<Renderer>().enabled = false;
		b.legBack.GetComponent<Renderer>().enabled = false;
		b.gameObject.GetComponent<Renderer>().enabled = false;
		// Both events call the parameterless Destroy below, so either one ends the effect early
		// and still runs OnDestroy.
		Game.itself.RestartEvent += Destroy;
		b.DeadEvent += Destroy;
	}
	
	void Destroy () {
		Destroy(this);
	}
	
	void OnDestroy () {
		BodyScript b = Game.bodies[localPlayerNumber];
		Game.itself.RestartEvent -= Destroy;
		b.DeadEvent -= Destroy;
		b.head.GetComponent<Renderer>().enabled = true;
		b.leftArm.GetComponent<Renderer>().enabled = true;
		b.rightArm.GetComponent<Renderer>().enabled = true;
		b.legFront.GetComponent<Renderer>().enabled = true;
		b.legBack.GetComponent<Renderer>().enabled = true;
		b.gameObject.GetComponent<Renderer>().enabled = true;
	}
}
