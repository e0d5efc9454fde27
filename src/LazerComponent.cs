using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Runs a timed laser attack from a player's head. Start spawns a face, a beam carrying
/// KillTrigger, a caption and a kill-count text. Prelazer then steps the caption through four words
/// at fixed times, and Lazer widens the beam and recoils the player until 3.37 s after Start, when
/// Terminate removes everything. If the owner dies first, DeniedEvent cancels the attack, and
/// Denied may slow time while it holds Game.mutex. A restart also calls Terminate.
/// </summary>
public class LazerComponent : MonoBehaviour {
	public AudioClip sound;
	public AudioClip denied;
	public GameObject faec;
	public GameObject faecPrefab;
	public GameObject beam;
	public GameObject beamPrefab;
	public TextMesh tm;
	public GameObject textMeshPrefab;
	public GUIText killCounterText;
	public GameObject killCounterTextPrefab;
	public string[] textSeq;
	int textIndex;
	public float[] times;
	/// <summary>
	/// This working copy of times is consumed from the front, one entry per caption step.
	/// </summary>
	List<float> _times;
	float startTime;
	/// <summary>
	/// Starting at -1 means the first kill gives 0 (no callout) and the second gives "Double Kill".
	/// </summary>
	int kills = -1;
	
	int exclude;
	bool holdsMutex;
	
	CameraScript.ShakeObject myShake;
	
	/// <summary>
	/// Awake overwrites any inspector values. The times are offsets in seconds from startTime.
	/// </summary>
	void Awake () {
		textSeq = new string[4];
		times = new float[4];
		textSeq[0] = "IMMA";
		textSeq[1] = "FIRING";
		textSeq[2] = "MAH";
		textSeq[3] = "LAZOR!";
		
		times[0] = 0.64f;
		times[1] = 1.43f;
		times[2] = 1.6f;
		times[3] = 2.6f;
	}
	
	// Use this for initialization
	void Start () {
		// The owner's index is the first character of the object's name read as a digit; the beam
		// skips this player.
		exclude = gameObject.name[0] - '0';
		faec = Instantiate(faecPrefab) as GameObject;
		beam = Instantiate(beamPrefab) as GameObject;
		tm = (Instantiate(textMeshPrefab) as GameObject).GetComponent<TextMesh>();
		killCounterText = (Instantiate(killCounterTextPrefab) as GameObject).GetComponent<GUIText>();
		killCounterText.text = string.Empty;
		_times = new List<float>(times);
		startTime = Time.time;
		textIndex = 0;
		faec.transform.position = transform.position + Vector3.back * 4;
		faec.transform.rotation = transform.rotation;
		faec.transform.localScale = Vector3.one * 3;
		// The face is mirrored against the owner's facing: a positive owner scale.x gives the face
		// an x scale of -3.
		faec.transform.localScale = new Vector3(faec.transform.localScale.x * -Mathf.Sign(transform.localScale.x), faec.transform.localScale.y, faec.transform.localScale.z);
		// The beam's centre is placed 75 units ahead in the facing direction, and the beam is 50
		// wide.
		beam.transform.position = transform.position + transform.right * 75 * Mathf.Sign (transform.localScale.x);
		beam.transform.rotation = transform.rotation;
		beam.GetComponent<KillTrigger>().exclude = exclude;
		// The beam pushes hit bodies 2500 in the facing direction.
		beam.GetComponent<KillTrigger>().force = 2500 * Mathf.Sign (transform.localScale.x);
		beam.GetComponent<KillTrigger>().KilledSomeoneEvent += KillCounter;
		
		faec.transform.parent = transform;
		// Parenting makes the face follow the head and the beam follow the face.
		beam.transform.parent = faec.transform;
		
		tm.text = textSeq[textIndex];
		tm.transform.position = transform.position + Vector3.up * 2;
		
		GetComponent<AudioSource>().PlayOneShot(sound);
		
		// OnDestroy removes both of these subscriptions.
		Game.bodies[exclude].DeadEvent += DeniedEvent;
		Game.itself.RestartEvent += Terminate;
		StartCoroutine(Prelazer());
	}
	
	/// <summary>
	/// Counts above 9 match no case and blank the text again.
	/// </summary>
	void KillCounter () {
		kills++;
		string s = string.Empty;
		switch (kills) {
		case 1:
			s = "Double Kill";
			break;
		case 2:
			s = "Triple Kill";
			break;
		case 3:
			s = "Multi-Kill";
			break;
		case 4:
			s = "Mega Kill";
			break;
		case 5:
			s = "Ultra Kill";
			break;
		case 6:
			s = "MONSTER Kill";
			break;
		case 7:
			s = "TERMINATOR";
			break;
		case 8:
			s = "DISASTER";
			break;
		case 9:
			s = "ARMAGEDDON";
			break;
		}
		killCounterText.text = s;
	}
	
	/// <summary>
	/// The beam has zero height during the warm-up. Each frame the caption follows the head and the
	/// clip pitch follows timeScale. When the elapsed time passes the front entry, that entry is
	/// removed and the next word is shown. The frame after the entry at 2.6 s is removed, the list
	/// is empty, so the shake starts and Lazer takes over.
	/// </summary>
	IEnumerator Prelazer () {
		beam.transform.localScale = new Vector3(50, 0, 1);
		AudioSource a = GetComponent<AudioSource>();
		while (true) {
			tm.transform.position = transform.position + Vector3.up * 2;
			a.pitch = Time.timeScale;
			if (_times.Count != 0) {
				if (_times[0] + startTime < Time.time) {
					_times.RemoveAt(0);
					textIndex++;
					// textIndex passes the last word on the last removal; this guard keeps it inside textSeq.
					if (textIndex < textSeq.Length)
						tm.text = textSeq[textIndex];
				}
			} else {
				myShake = CameraScript.itself.AddShake(this, false, 0.3f);
				tm.text = string.Empty;
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(Lazer());
	}
	
	IEnumerator Lazer () {
		Rigidbody2D r = GetComponent<Rigidbody2D>();
		beam.transform.localScale = new Vector3(50, 0.5f, 1);
		GetComponent<AudioSource>().pitch = 1;
		while (true) {
			// Each frame applies a recoil of 150 against the facing direction.
			r.AddForce(transform.right * 150 * -Mathf.Sign (transform.localScale.x));
			// This leaves about 0.77 s of firing after the last caption at 2.6 s.
			if (startTime + 3.37f < Time.time) {
				myShake.Clear();
				Terminate();
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// If nobody holds Game.mutex, this takes it and drops timeScale and the music pitch to 0.05.
	/// It then adds 0.05 each frame, so 1 is reached after 19 steps. WaitForSeconds runs on scaled
	/// time, so the 0.025 s wait lasts about 0.5 s in real time. If another laser holds the mutex,
	/// this waits 1.85 s and then terminates.
	/// </summary>
	IEnumerator Denied () {
		yield return new WaitForSeconds(0.1f);
		
		if (Game.mutex == false) {
			Game.mutex = true;
			holdsMutex = true;
			AudioSource musicAudio = MusicSwapper.itself.GetComponent<AudioSource>();
			yield return new WaitForSeconds(0.1f);
			float timescale = 0.05f;
			Time.timeScale = timescale;
			musicAudio.pitch = timescale;
			yield return new WaitForSeconds(0.025f);
			while (true) {
				timescale += 0.05f;
				if (timescale >= 1) {
					timescale = 1;
					musicAudio.pitch = timescale;
					Time.timeScale = timescale;
					break;
				}
				musicAudio.pitch = timescale;
				Time.timeScale = timescale;
				yield return new WaitForEndOfFrame();
			}
			
			Game.mutex = false;
			holdsMutex = false;
			yield return new WaitForSeconds(1f);
			
			Terminate();
		} else {
			yield return new WaitForSeconds(1.85f);
			Terminate();
		
		}
	}
	
	
	/// <summary>
	/// Stops Prelazer or Lazer, collapses the beam and face to zero scale, and plays the denied
	/// clip at normal pitch.
	/// </summary>
	void DeniedEvent () {
		StopAllCoroutines();
		
		AudioSource a = GetComponent<AudioSource>();
		if (myShake != null)
			myShake.Clear();
		beam.transform.localScale = new Vector3(0, 0, 0);
		faec.transform.localScale = new Vector3(0, 0, 0);
		tm.text = string.Empty;
		a.Stop();
		a.pitch = 1;
		a.PlayOneShot(denied);
		
		StartCoroutine(Denied());
	}
	
	void Terminate () {
		if (myShake != null) myShake.Clear();
		// The mutex is released here only if this component took it.
		if (holdsMutex)
			Game.mutex = false;
		Destroy(faec);
		Destroy(beam);
		Destroy(tm.gameObject);
		Destroy(killCounterText.gameObject);
		Destroy(this);
	}
	
	/// <summary>
	/// Unsubscribing means a later death or restart no longer calls into this removed component.
	/// </summary>
	void OnDestroy () {
		Game.bodies[exclude].DeadEvent -= DeniedEvent;
		Game.itself.RestartEvent -= Terminate;
		if (myShake != null)
			myShake.Clear();
	}
}
