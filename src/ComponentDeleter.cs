using UnityEngine;

public class ComponentDeleter : MonoBehaviour {
	public Component component;
	public float time;
	// Use this for initialization
	void Start () {	
		Destroy (component, time);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
