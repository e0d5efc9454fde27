using UnityEngine;
/// <summary>
/// Plays the music clips at random and is reachable as itself. When play is true and nothing is
/// sounding, Update loads a different random clip. Setting switchNow stops the current clip, so the
/// next check picks a new one.
/// </summary>
public class MusicSwapper : MonoBehaviour {
	public AudioClip[] music;
	public bool switchNow;
	int playing;
	int lastPlaying = 100;
	public static MusicSwapper itself;
	
	bool _play = true;
	public bool play {
		set {
			if (value) {
				_play = true;
				// The play setter resumes only while the component is enabled.
				if (enabled && !GetComponent<AudioSource>().isPlaying)
					GetComponent<AudioSource>().Play();
			} else {
				_play = false;
				if (enabled)
					GetComponent<AudioSource>().Pause();
			}
		}
		get {
			return _play;
		}
	}

	/// <summary>
	/// Setting this to false pauses the source and disables the component, which stops Update from
	/// picking new clips.
	/// </summary>
	public bool isWorkable {
		set {
			if (value == false) {
				GetComponent<AudioSource>().Pause();
				this.enabled = false;
			} else {
				this.enabled = true;
				GetComponent<AudioSource>().Play();
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		itself = this;
		GetComponent<AudioSource>().clip = music[playing = Random.Range(0, music.Length)];
		GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	
	void Update () {
		if (switchNow) {
			GetComponent<AudioSource>().Stop();
			switchNow = false;
		}
		if (_play && !GetComponent<AudioSource>().isPlaying) {
			lastPlaying = playing;
			// The draw leaves out the top index, and shifting up any index at or above the last
			// one skips the previous clip. Example: with 4 clips and 2 last, draws 0 to 2 become
			// 0, 1 or 3.
			playing = Random.Range(0, music.Length - 1);
			if (playing >= lastPlaying) playing++;
			GetComponent<AudioSource>().clip = music[playing];
			GetComponent<AudioSource>().Play();
		}
	}
}
