/*
 * Keeps exactly one background from the array active. Start hides them all and picks one at
 * random. A new background is chosen when a match ends, or after relaunchesToSwitch restarts. A
 * graphics change reruns SetUp on the current one so it can reapply its lighting.
 */
using UnityEngine;

public class BackgroundsController : MonoBehaviour {
	public GameObject[] Backgrounds;
	private int restartsCount;
	public int relaunchesToSwitch = 10;
	/// <summary>
	/// -1 means no background has been shown yet.
	/// </summary>
	private int lastBG=-1;
	// Use this for initialization
	void Start () {
		foreach (var item in Backgrounds) {
			item.SetActive (false);
		}
		Switch ();
		Game.itself.MatchEndedEvent += Switch;
		Game.itself.RestartEvent += CountRestart;
		Game.itself.GraphicsChanged += UpdateBackground;
	}

	void CountRestart()
	{
		restartsCount++;
		if (restartsCount >= relaunchesToSwitch)
			Switch ();
	}

	void Switch()
	{
		IBackgroundSlate slate;
		if (lastBG != -1) {
			slate=Backgrounds[lastBG].GetComponent<IBackgroundSlate>();
			slate.CleanUp ();
			Backgrounds [lastBG].SetActive (false);
			// Reset here so a match-end switch also restarts the restart count.
			restartsCount=0;
			// Integer Random.Range excludes its upper bound, so k is drawn from one fewer slot and
			// shifted past lastBG to avoid a repeat. For example, with 3 backgrounds and lastBG =
			// 1, k is 0 or 1, and that becomes 0 or 2.
			int k=Random.Range(0,Backgrounds.Length-1);
			if(k>=lastBG)k++;
			lastBG=k;
		} else {
			lastBG = Random.Range(0,Backgrounds.Length);
		}
		Backgrounds [lastBG].SetActive (true);
		slate=Backgrounds[lastBG].GetComponent<IBackgroundSlate>();
		slate.SetUp ();
	}

	void UpdateBackground()
	{
		Backgrounds[lastBG].GetComponent<IBackgroundSlate>().SetUp ();
	}

	void OnDestroy()
	{
		Game.itself.MatchEndedEvent -= Switch;
		Game.itself.RestartEvent -= CountRestart;
		Game.itself.GraphicsChanged -= UpdateBackground;
	}
}
