/*
 * Drives the main camera and a black fade overlay. In the default state it follows the ball's x,
 * clamped, at a fixed height, adds random offsets from registered shakes, and eases the
 * orthographic size back to its startup value. Other code can switch it to ease toward a point,
 * follow an object, or move linearly via the AdvLerp coroutine. Start publishes the instance
 * through the static itself and hooks Fix to Game's restart event to reset position and state.
 * Awake creates the shake list before any Start, so other scripts can call AddShake from their own
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraScript : MonoBehaviour {
	private List<ShakeObject> shakes;
	
	/// <summary>
	/// A shake lasts while its linked object exists, and Unity's overloaded == makes a destroyed
	/// object equal null, so destroying the object or calling Clear ends it.
	/// </summary>
	public class ShakeObject {
		public Object linkedObject;
		float shakeRange;
		bool isTimescaleDependent;
		public ShakeObject(Object LinkedObject, float ShakeRange, bool IsTimescaleDependent) {
			linkedObject = LinkedObject;
			shakeRange = ShakeRange;
			isTimescaleDependent = IsTimescaleDependent;
		}
		public Vector2 GetShake () {
			// Timescale-dependent shakes return zero whenever timeScale is not exactly 1, for
			// example during slow motion.
			if (isTimescaleDependent && Time.timeScale != 1) {
				return new Vector2(0,0);
			}
			return new Vector2(Random.Range(-shakeRange, shakeRange), Random.Range(-shakeRange, shakeRange));
		}
		public bool IsNeedToBeDeleted() {
			return linkedObject==null;
		}
		public void Clear() {
			linkedObject = null;
		}
	}

	public static CameraScript itself = null;
	// Use this for initialization
	void Awake () {
		shakes = new List<ShakeObject>();
	}

	private enum CameraState {
		Default,
		Targeting,
		TargetingLinear,
		TargetingObject
	}

	private CameraState cameraState;
	private float y;
	/// <summary>
	/// Holds the orthographic size at startup; the targeting methods fall back to it when given -1,
	/// and the default state eases back to it.
	/// </summary>
	private static float viewSize;

	public GameObject ball;

	void Start () {
		y = transform.position.y;
		viewSize = Camera.main.orthographicSize;
		itself = this;
		cameraState = CameraState.Default;
		// Start dereferences Game.itself, so Game must already have set it.
		Game.itself.RestartEvent += new Game.VoidDelegate (Fix);
	}

	//Kicks the camera slightly
	public void KickCamera(float value) {
		Vector2 kick = new Vector2 (Random.Range (-value, value), Random.Range (-value, value)); //kick
		// Normalizing makes the displacement length exactly value whatever the random direction;
		// an all-zero kick normalizes to zero, so the camera does not move.
		kick.Normalize(); //normalize
		transform.position += (Vector3) kick * value;
	}
	public ShakeObject AddShake (UnityEngine.Object linkedObject, bool isTimescaleDependent, float shakeRange = 0.01f) {
		ShakeObject newShake = new ShakeObject (linkedObject, shakeRange, isTimescaleDependent);
		shakes.Add (newShake);
		return newShake;
	}

	Vector3 targetPosition;
	GameObject targetObject;
	float targetOrthoSize;

	public void SetTargeting(Vector3 Target, float TargetOrthoSize = -1) {
		targetPosition = Target;
		// A size of -1 means the startup view size should be used.
		if (TargetOrthoSize != -1)
			targetOrthoSize = TargetOrthoSize;
		else
			targetOrthoSize = viewSize;
		cameraState = CameraState.Targeting;
	}

	float interpTime;
	Coroutine advLerpCoroutine;

	public void SetTargetingLinear(Vector3 Target, float InterpTime, float TargetOrthoSize = -1) {
		// Stopping the earlier coroutine keeps two AdvLerp loops from writing the position at the
		// same time.
		if (advLerpCoroutine != null) {
			StopCoroutine(advLerpCoroutine);
		}
		targetPosition = Target;
		interpTime = InterpTime;
		if (TargetOrthoSize != -1)
			targetOrthoSize = TargetOrthoSize;
		else
			targetOrthoSize = viewSize;
		cameraState = CameraState.TargetingLinear;
		advLerpCoroutine = StartCoroutine (AdvLerp ());
	}
	public void SetTargetingObject(GameObject Target, float TargetOrthoSize = -1) {
		cameraState = CameraState.TargetingObject;
		if (TargetOrthoSize != -1)
			targetOrthoSize = TargetOrthoSize;
		else
			targetOrthoSize = viewSize;
		targetObject = Target;
	}
	public void StopAnyTargeting() {
		if (advLerpCoroutine != null) {
			StopCoroutine (advLerpCoroutine);
			advLerpCoroutine = null;
		}
		cameraState = CameraState.Default;
	}
	public AnimationCurve fadeInOut;


	public static float fadeState;
	public void Fix() {
		transform.position = new Vector3 (0, y, -10);
		StopAnyTargeting ();
		cameraState = CameraState.Default;
	}
	void Update () {
		// Alpha is 1 minus the clamped curve value, so a curve value of 0.25 gives a black overlay
		// at alpha 0.75.
		GetComponent<GUITexture>().color = Color.black * new Color (0, 0, 0, 1 - Mathf.Clamp01(fadeInOut.Evaluate (fadeState)));
		// Unscaled time keeps the fade moving during slow motion.
		fadeState += Time.unscaledDeltaTime;

		switch (cameraState) 
		{
			case CameraState.Default:
				Vector3 target = new Vector3 (0, y, -10f);
				if (ball != null)
					target = new Vector3 (Mathf.Clamp(ball.transform.position.x, -4, 4), y, -10f);
				for (int i = 0; i < shakes.Count; i++) {
					if (shakes[i].IsNeedToBeDeleted()) {
						// Decrementing i after removal keeps the element that shifts into slot i
						// from being skipped.
						shakes.RemoveAt(i--);
					}
					else {
						// Offsets are multiplied by 100, so the default range of 0.01 allows up to
						// ±1 unit per axis, and the offsets of all live shakes add up.
						target += (Vector3) (shakes[i].GetShake()) * 100;
					}
				}
				transform.position = Vector3.Lerp (transform.position, target, 1f * Time.deltaTime);
				
				//Changes camera orthosize
				Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, viewSize, 1.5f * Time.deltaTime);
				break;
			case CameraState.Targeting:
				// The position step uses fixedDeltaTime, which does not shrink with timeScale,
				// while the size step uses deltaTime, which does.
				transform.position = Vector3.Lerp (transform.position, new Vector3 (targetPosition.x, targetPosition.y, -10), 5f * Time.fixedDeltaTime);
				
				
				Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, targetOrthoSize, 1.5f * Time.deltaTime);
				break;
			case CameraState.TargetingObject:
				if (targetObject != null) {
					Vector2 objectTarget = targetObject.transform.position;
					transform.position = Vector3.Lerp (transform.position, new Vector3 (objectTarget.x, objectTarget.y, -10), 5f * Time.fixedDeltaTime);
					Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, targetOrthoSize, 1.5f * Time.deltaTime);
				}
				else {
					// If the followed object has been destroyed, the camera falls back to default
					// following.
					cameraState = CameraState.Default;
				}
				break;
			case CameraState.TargetingLinear:
				// Once the linear coroutine has been cleared, the camera holds its current
				// position in Targeting state.
				if (advLerpCoroutine == null) {
					SetTargeting(transform.position);
				}
				break;
		}
	}
	/// <summary>
	/// Moves the camera linearly from its starting position and size to the target over interpTime
	/// seconds of unscaled time; with interpTime 2, it is halfway after 1 second. Lerp clamps t at
	/// 1, so the camera lands exactly on the target, which then switches it to plain Targeting. The
	/// loop also exits if another state was set meanwhile.
	/// </summary>
	IEnumerator AdvLerp() {
		float startTime = Time.unscaledTime;
		Vector3 targetVector = new Vector3 (targetPosition.x, targetPosition.y, -10);
		Vector3 oldVector = transform.position;
		float oldOrthoSize = Camera.main.orthographicSize;
		while (true) {
			if (transform.position == targetVector) {
				SetTargeting(targetVector);
				break;
			}
			if (cameraState != CameraState.TargetingLinear)
				break;
			transform.position = Vector3.Lerp (oldVector, targetVector, (Time.unscaledTime - startTime)/interpTime);
			Camera.main.orthographicSize = Mathf.Lerp (oldOrthoSize, targetOrthoSize, (Time.unscaledTime - startTime)/interpTime);
			// The coroutine resumes every frame regardless of timeScale.
			yield return new WaitForEndOfFrame ();
		}
		yield return null;
	}
}
