using UnityEngine;
/// <summary>
/// As an IBackgroundSlate, SetUp applies this skybox and the ambient colour and intensity to
/// RenderSettings; CleanUp does nothing.
/// </summary>
public class SimpleBackground : MonoBehaviour, IBackgroundSlate {
	public Material mySkybox;
	public Color myAmbientColor;
	public float myAmbientIntencity;
	public void SetUp () {
		RenderSettings.skybox = mySkybox;
		RenderSettings.ambientIntensity = myAmbientIntencity;
		RenderSettings.ambientLight = myAmbientColor;
	}
	
	public void CleanUp () {
	}
}
