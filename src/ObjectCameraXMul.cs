using UnityEngine;
/// <summary>
/// Parallax placement: x is the camera x times XMul plus a base x. That base x can drift at a
/// random speed and wraps within plus or minus pongMoveLength.
/// </summary>
public class ObjectCameraXMul : MonoBehaviour {
	Vector3 start;
	public float XMul;
	public float pongMoveSpeed;
	public float pongMoveLength;
	
	// Use this for initialization
	void Start () {
		start = transform.position;
		if (pongMoveSpeed != 0) {
			pongMoveSpeed = Random.Range(-pongMoveSpeed, pongMoveSpeed);
			// Speeds smaller than 0.4 in magnitude are pushed further away from zero in the same
			// direction.
			if (Mathf.Abs(pongMoveSpeed) < 0.4f) {
				pongMoveSpeed += Mathf.Sign(pongMoveSpeed) * Random.Range(0.4f, Mathf.Abs(pongMoveSpeed));
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (pongMoveSpeed != 0) {
			start.x += pongMoveSpeed * Time.deltaTime;
			// Example: with a length of 10 and a base x of 10.5, Repeat(20.5, 20) gives 0.5, so
			// the base x becomes -9.5.
			start.x = Mathf.Repeat(start.x + pongMoveLength, pongMoveLength * 2) - pongMoveLength;
		}
		transform.position = new Vector3(Camera.main.transform.position.x * XMul + start.x, start.y, start.z);
	}
}
