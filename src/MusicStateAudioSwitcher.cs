using UnityEngine; 
/// <summary>
/// Each frame this keeps the attached source paused while Game.options.music is true and playing
/// while it is false.
/// </summary>
public class MusicStateAudioSwitcher : MonoBehaviour {
	AudioSource thisAudioSource;
	// Use this for initialization
	void Start () {
		thisAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Game.options.music) {
			if (thisAudioSource.isPlaying)
				thisAudioSource.Pause();
		} else {
			if (!thisAudioSource.isPlaying)
				thisAudioSource.Play();
		}
	}
}
