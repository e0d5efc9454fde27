using UnityEngine;
/// <summary>
/// A pickup that behaves like the invisibility one, but is also removed at once in headless mode.
/// Touching it arms a living player with a LazerComponent.
/// </summary>
public class Lazerator : MonoBehaviour {
    public GameObject pop;
    public AudioClip sound;
    public AudioClip denied;
    public GameObject faecPrefab;
    public GameObject beamPrefab;
    public GameObject textMeshPrefab;
    public GameObject killCounterTextPrefab;
	// Use this for initialization
	void Start () {
        Instantiate(pop, transform.position, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 5, -2), 0.2f * Time.deltaTime);
        if (Game.isHeadless)
            Destroy(gameObject);
		if (Game.pretime != -1)
			Destroy(gameObject);
	}
	
	void OnTriggerStay2D (Collider2D coll) {
		int i;
		if (coll.gameObject.GetComponent<Rigidbody2D>() != null && int.TryParse(coll.name, out i)) {
			if (Game.bodies[i].dead == false) {
				// AddComponent runs Awake at once but Start later. So the clips and prefabs
				// assigned below are in place before Start instantiates them.
				LazerComponent l = Game.bodies[i].head.AddComponent<LazerComponent>();
				l.sound = sound;
				l.denied = denied;
				l.faecPrefab = faecPrefab;
				l.beamPrefab = beamPrefab;
				l.textMeshPrefab = textMeshPrefab;
				l.killCounterTextPrefab = killCounterTextPrefab;
				Destroy(gameObject);
			}
		}
	}
}
