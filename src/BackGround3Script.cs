/*
 * Night lightning background. SetUp installs the skybox, ambient colour and base ambient
 * intensity; with the graphics option on, that intensity is divided by 12 and the extra light is
 * enabled. While the object is enabled, a coroutine waits a random interval and flashes exposure
 * and ambient light. It then eases both back over 20 frames and plays a sound. CleanUp restores
 * exposure to 1 and stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class BackGround3Script : MonoBehaviour, IBackgroundSlate {
	public Color AmbientColor;
	public Material mySkybox;
	public Light stolbLight;
	public float minTime;
	public float maxTime;
	public float maxIntensity;
	public float minIntensity;
	/// <summary>
	/// Resting ambient level that flashes decay to; it is only valid after SetUp has run.
	/// </summary>
	private float _minIntensity;
	public AudioClip scatter;
	
	IEnumerator LightningEffects(){
		while (true) {
			yield return new WaitForSeconds(Random.Range(minTime,maxTime));
			if(!gameObject.activeSelf)
				continue;
			float exposure = 2.5f;
			RenderSettings.skybox.SetFloat("_Exposure", exposure);
			RenderSettings.ambientIntensity = maxIntensity;
			yield return new WaitForSeconds(0.08f);
			for (int i=0; i<20; i++) {
				// Each step closes 25% of the remaining gap, so 0.75^20 leaves about 0.3% of it.
				// The lines after the loop then snap to the exact rest values.
				exposure = Mathf.Lerp(exposure, 0.35f, 0.25f);
				RenderSettings.skybox.SetFloat("_Exposure", exposure);
				RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, _minIntensity, 0.25f);
				yield return new WaitForEndOfFrame();
			}
			RenderSettings.skybox.SetFloat("_Exposure", 0.35f);
			RenderSettings.ambientIntensity = _minIntensity;
			GetComponent<AudioSource>().PlayOneShot(scatter);
		}
	}
	// OnEnable is called each time the background is switched on
	void OnEnable () {
		// The controller activates the object before calling SetUp, but the first flash waits at
		// least minTime, so _minIntensity is set by then.
		StartCoroutine (LightningEffects ());
	}

	public void SetUp(){
		if (Game.options.graphics) {
			_minIntensity=minIntensity/12;
			RenderSettings.skybox=mySkybox;
			RenderSettings.skybox.SetFloat("_Exposure", 0.35f);
			RenderSettings.ambientIntensity=_minIntensity;
			RenderSettings.ambientLight=AmbientColor;
			stolbLight.enabled=true;
		}else{
			_minIntensity=minIntensity;
			RenderSettings.skybox=mySkybox;
			RenderSettings.skybox.SetFloat("_Exposure", 0.35f);
			RenderSettings.ambientIntensity=_minIntensity;
			RenderSettings.ambientLight=AmbientColor;
			stolbLight.enabled=false;
		}
	}
	
	public void CleanUp(){
		RenderSettings.skybox.SetFloat("_Exposure", 1f);
		StopAllCoroutines ();
	}
}
