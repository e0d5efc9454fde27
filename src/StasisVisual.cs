/*
 * Shakes the object around its starting spot with a fresh random spin each frame, then after five
 * seconds spawns endedPuff where it stands and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class StasisVisual : MonoBehaviour
{
	public GameObject endedPuff;
	public float shakeAmount;
	
	Vector3 startedPosition;
	
	void Start()
	{
		startedPosition = transform.position;
		StartCoroutine(Killer());
	}
	
	void Update()
	{
		// Offsets are taken from the stored start each frame, so the jitter never accumulates.
		transform.position = startedPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
		transform.rotation = Quaternion.Euler(0,0,Random.Range(-180f, 180f));
	}
	
	IEnumerator Killer()
	{
		yield return new WaitForSeconds(5);
		Instantiate(endedPuff, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
