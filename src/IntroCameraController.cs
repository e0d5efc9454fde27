/*
 * Shakes the intro camera around its start position by a curve-driven amount, using real time. It
 * loads the "Game" scene after endTime or on any touch.
 */
using UnityEngine;

public class IntroCameraController : MonoBehaviour {
	public AnimationCurve shake;
	private Vector3 pos;
	private float startTime;
	public float endTime;
	// Use this for initialization
	void Start () {
		pos = transform.position;
		startTime = Time.unscaledTime;
	}
	
	// Update is called once per frame
	void Update () {
		float s = shake.Evaluate (Time.unscaledTime-startTime);

		transform.position = pos + new Vector3(Random.Range(-s,s),Random.Range(-s,s),Random.Range(-s,s));
		if (endTime + startTime < Time.unscaledTime || Input.touchCount > 0)
						Application.LoadLevel ("Game");
	}
}
