/*
 * Pickup with the same drift and expiry as SuperKicker that grants a WeighterComponent instead,
 * passing on its time, multiplier and weighterTex.
 */
using UnityEngine;

public class Weighter : MonoBehaviour
{
    public GameObject pop;
    public float multiplier;
    public float time;
    public Texture2D weighterTex;
	
	void Start()
    {
        Instantiate(pop, transform.position, Quaternion.identity);
    }

    void Update()
    {
		transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, 5, -2), 0.2f * Time.deltaTime);
		
		if(Game.pretime != -1)
		{
			Destroy(gameObject);
		}
    }
	
    void OnTriggerStay2D(Collider2D coll)
    {
		int n;
		
		// A player already carrying a WeighterComponent is skipped, so the effects never stack and
		// the pickup stays for someone else.
		if( (coll.gameObject.GetComponent<Rigidbody2D>() != null) && 
			int.TryParse(coll.name, out n) &&
			!Game.bodies[n].dead &&
			Game.bodies[n].legFront.GetComponent<WeighterComponent>() == null)
        {
            WeighterComponent wc = Game.bodies[n].legFront.AddComponent<WeighterComponent>();
            wc.time = time;
            wc.multiplier = multiplier;
            wc.weighterTex = weighterTex;
            Destroy(gameObject);
		}
    }
}
