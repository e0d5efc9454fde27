/*
 * A pickup that spawns pop, drifts toward y = 5 and disappears once Game.pretime leaves -1. A
 * living player who touches it gets a SuperKickComponent on legFront carrying these prefabs and
 * clips.
 */
using UnityEngine;

public class SuperKicker : MonoBehaviour
{
    public GameObject pop;
    public GameObject superKickFire;
    public GameObject superKickExplosion;
    public AudioClip Sprep;
    public AudioClip Skick;
    public AudioClip Sdrop;
	
	void Start()
    {
        Instantiate(pop, transform.position, Quaternion.identity);
    }

    void Update()
    {
		// Lerp by 0.2·deltaTime closes a small share of the gap each frame; z is pinned to -2.
		transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 5, -2), 0.2f * Time.deltaTime);
		
		if(Game.pretime != -1)
		{
			Destroy(gameObject);
		}
    }
	
    void OnTriggerStay2D(Collider2D coll)
    {
		int n;
		
		// Colliders with an integer name and a rigidbody count as players; one already holding the
		// component is skipped.
		if( (coll.gameObject.GetComponent<Rigidbody2D>() != null) && 
			int.TryParse(coll.name, out n) &&
			!Game.bodies[n].dead &&
			Game.bodies[n].legFront.GetComponent<SuperKickComponent>() == null)
        {
            SuperKickComponent ske = Game.bodies[n].legFront.AddComponent<SuperKickComponent>();
            ske.superKickFire = superKickFire;
            ske.superKickExplosion = superKickExplosion;
            ske.Sdrop = Sdrop;
            ske.Sprep = Sprep;
            ske.Skick = Skick;
            Destroy(gameObject);
		}
    }

}
