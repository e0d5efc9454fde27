using UnityEngine;
/// <summary>
/// A trigger zone that dismembers player bodies (colliders with one-digit names) and can push
/// rigidbodies along its right axis. If exclude is set, every frame of contact kills every player
/// except that one. If exclude is not set, a kill happens on entry when frameDetime is 0, and
/// otherwise only after repeated contact.
/// </summary>
public class KillTrigger: MonoBehaviour {
	public int frameDetime;
	public int[] counter;
	public float force;
	/// <summary>
	/// exclude this player from damage
	/// </summary>
	public int exclude = -1;
	
	public delegate void VoidDelegate();
	public event VoidDelegate KilledSomeoneEvent;
	// Use this for initialization
	void Start () {
		// There is one contact counter per possible one-digit player index, 0 to 9.
		counter = new int[10];
	}
	
	void OnTriggerStay2D (Collider2D col) {
		int i = -1;
		if (col.name.Length == 1 && int.TryParse(col.name, out i)) {
			if (exclude != -1) {
				if (i != exclude) {
					if (Game.bodies[i].dead == false)
						if (KilledSomeoneEvent != null) KilledSomeoneEvent.Invoke();
					Game.bodies[i].Dismember();
				}
			} else {
				// Example: with frameDetime 3, stay frames push the counter from 0 up to 4, and
				// the next frame dismembers the player and resets it.
				if (counter[i] > frameDetime) {
					Game.bodies[i].Dismember();
					counter[i] = 0;
				} else {
					counter[i]++;
				}
			}
		}
		
		// Excluded players are never pushed, and neither is the object named "Ball(Clone)".
		if (force != 0)
			if (col.GetComponent<Rigidbody2D>() != null && col.name != "Ball(Clone)")
				if (i != -1) {
					if (i != exclude)
						col.GetComponent<Rigidbody2D>().AddForce(transform.right * force);
				} else
					col.GetComponent<Rigidbody2D>().AddForce(transform.right * force);
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		int i;
		if (exclude == -1 && frameDetime == 0 && col.name.Length == 1 && int.TryParse(col.name, out i))   {
			Game.bodies[i].Dismember();
		}
	}
	
	void OnTriggerExit2D (Collider2D col) {
		int i;
		if (col.name.Length == 1 && int.TryParse(col.name, out i))   {
			// Leaving the zone resets that player's count, so contact has to be continuous.
			counter[i] = 0;
		}
	}
}
