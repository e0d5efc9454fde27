/*
 * Scales a player's rotforce, kickImpulse and the masses of limbs, head and body by multiplier,
 * and swaps the head texture. After time seconds it writes the saved values back and clears the
 * texture. The player is found from the leading digit of the object name. Terminate runs on the
 * timer, on a restart or on the player's death, and then destroys the component. OnDestroy writes
 * the values back again, so any removal leaves the player unscaled.
 */
using UnityEngine;
using System.Collections;

public class WeighterComponent : MonoBehaviour
{
	public Texture2D weighterTex;
	public float multiplier;
	public float time;
	
	float oldRotationForce;
	float oldKickImpulse;
	
	float oldLegsMass;
	float oldArmsMass;
	float oldHeadMass;
	float oldBodyMass;
	int localPlayerNumber;
	
	void Start()
	{
		Game.itself.RestartEvent += Terminate;
		// Subtracting 48 (the code of '0') maps a name starting with "2" to Game.bodies[2].
		localPlayerNumber = name[0] - 48;
		
		BodyScript b = Game.bodies[localPlayerNumber];
		b.DeadEvent += Terminate;
		oldRotationForce = b.rotforce;
		b.rotforce = oldRotationForce * multiplier;
		
		oldKickImpulse = b.kickImpulse;
		b.kickImpulse = oldKickImpulse * multiplier;

		// Only legFront's and leftArm's masses are saved, and both legs and both arms get values
		// from them, e.g. multiplier 2 with a legFront mass of 1 gives both legs 2.
		oldLegsMass = b.legFront.GetComponent<Rigidbody2D>().mass;
		b.legFront.GetComponent<Rigidbody2D>().mass = oldLegsMass * multiplier;
		b.legBack.GetComponent<Rigidbody2D>().mass = oldLegsMass * multiplier;
		
		oldArmsMass = b.leftArm.GetComponent<Rigidbody2D>().mass;
		b.leftArm.GetComponent<Rigidbody2D>().mass = oldArmsMass * multiplier;
		b.rightArm.GetComponent<Rigidbody2D>().mass = oldArmsMass * multiplier;
		
		oldHeadMass = b.head.GetComponent<Rigidbody2D>().mass;
		b.head.GetComponent<Rigidbody2D>().mass = oldHeadMass * multiplier;
		
		oldBodyMass = b.GetComponent<Rigidbody2D>().mass;
		b.GetComponent<Rigidbody2D>().mass = oldBodyMass * multiplier;
		

		b.head.GetComponent<Renderer>().material.mainTexture = weighterTex;
		
		StartCoroutine(Ticker());
	}

	IEnumerator Ticker()
	{
		// WaitForSeconds uses scaled time, so a paused game also pauses the countdown.
		yield return new WaitForSeconds(time);
		Terminate();
	}
	
	void Terminate()
	{
	    BodyScript b = Game.bodies[localPlayerNumber];
	    b.rotforce = oldRotationForce;
	    b.kickImpulse = oldKickImpulse;
		
		b.legFront.GetComponent<Rigidbody2D>().mass = oldLegsMass;
		b.legBack.GetComponent<Rigidbody2D>().mass = oldLegsMass;
		
		b.leftArm.GetComponent<Rigidbody2D>().mass = oldArmsMass;
		b.rightArm.GetComponent<Rigidbody2D>().mass = oldArmsMass;
		
		b.head.GetComponent<Rigidbody2D>().mass = oldHeadMass;
		
		b.GetComponent<Rigidbody2D>().mass = oldBodyMass;
		

		b.head.GetComponent<Renderer>().material.mainTexture = null;
		
		// Destroying triggers OnDestroy, which unsubscribes both handlers and writes the same
		// values again.
		Destroy(this);
	}
	
	void OnDestroy()
	{
		// Unsubscribing stops restart or death events from calling into a destroyed component.
		Game.itself.RestartEvent -= Terminate;
		Game.bodies[localPlayerNumber].DeadEvent -= Terminate;
		

		
		
        BodyScript b = Game.bodies[localPlayerNumber];
	    b.rotforce = oldRotationForce;
	    b.kickImpulse = oldKickImpulse;
		
		b.legFront.GetComponent<Rigidbody2D>().mass = oldLegsMass;
		b.legBack.GetComponent<Rigidbody2D>().mass = oldLegsMass;
		
		b.leftArm.GetComponent<Rigidbody2D>().mass = oldArmsMass;
		b.rightArm.GetComponent<Rigidbody2D>().mass = oldArmsMass;
		
		b.head.GetComponent<Rigidbody2D>().mass = oldHeadMass;
		
		b.GetComponent<Rigidbody2D>().mass = oldBodyMass;
		

		b.head.GetComponent<Renderer>().material.mainTexture = null;
		
	
	}
}
