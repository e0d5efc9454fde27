/*
 * Each frame sets the material's _Emission colour to a fully saturated hue that cycles once every
 * two seconds, halved in strength.
 */
using UnityEngine; 
[RequireComponent (typeof (Renderer))]
public class HSBRotator : MonoBehaviour {
	Renderer rendererComponent;
	// Use this for initialization
	void Start () {
		rendererComponent = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		rendererComponent.material.SetColor("_Emission", new HSBColor(Mathf.Repeat(Time.time / 2, 1), 1, 1).ToColor() / 2);
	}
}
