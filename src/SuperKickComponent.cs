/*
 * Gives a player's leg a one-shot power kick. A fast enough hit on the ball, an anvil or a living
 * opponent starts a timed sequence: slow motion or a full freeze with camera targeting, followed
 * by a launch of the target. After the launch the component removes itself. The owning player is
 * found from the first digit of the object name. Game.mutex is set while a sequence runs and
 * cleared on finish, on Terminate and in OnDestroy. Start subscribes Terminate to
 * Game.itself.RestartEvent so a restart can abort a sequence part-way.
 */
using UnityEngine;
using System.Collections;

public class SuperKickComponent : MonoBehaviour
{
    public GameObject superKickFire;
    public GameObject superKickExplosion;
    /// <summary>
    /// Fire effect parented to this leg; destroyed when a kick finishes or on Terminate.
    /// </summary>
    GameObject fire;
    
    public AudioClip Sprep;
    public AudioClip Skick;
    public AudioClip Sdrop;
    
    /// <summary>
    /// Ball or anvil being kicked; set in OnCollisionEnter2D just before KickTheBall starts, and
    /// null until then.
    /// </summary>
    GameObject ball;
    
    /// <summary>
    /// Opponent collider that was hit; KickThePlayer uses it for camera targeting, the impulse
    /// target and the explosion parent.
    /// </summary>
    Collider2D kickedCollider;
    /// <summary>
    /// Latches on the first qualifying hit so later collisions cannot start a second sequence on
    /// this component.
    /// </summary>
    bool alreadyKicked;
    
    int localPlayerNumber;
    
    void Start()
    {
        alreadyKicked = false;
        // Subtracting 48 (the code of '0') turns the name's leading digit into an index into
        // Game.bodies, e.g. a name starting with "3" gives 3.
        localPlayerNumber = transform.gameObject.name[0] - 48;
        fire = Instantiate(superKickFire, transform.position, Quaternion.identity) as GameObject;
        fire.transform.parent = transform;
        // OnDestroy removes this handler, so a destroyed component is not called on restart.
        Game.itself.RestartEvent += Terminate;
    }

    public IEnumerator KickTheBall()
    {
        // Held through the slowdown, so the check in OnCollisionEnter2D blocks other super kicks
        // until the launch.
        Game.mutex = true;
        
        BodyScript localPlayer = Game.bodies[localPlayerNumber];
        
        // Player and ball are frozen for the slowdown and released just before the launch.
        localPlayer.SetKinematic(true);
        ball.GetComponent<Rigidbody2D>().isKinematic = true;
		
		CameraScript.itself.SetTargeting(ball.transform.position, 5);
            
        if(!Game.options.instantFireleg)
        {
            // Unscaled time is used because timeScale is driven toward zero and would stall a
            // scaled timer; the slowdown lasts one real second.
            float timeout = Time.unscaledTime + 1;
			
			
            if(!Game.options.music)
                GetComponent<AudioSource>().PlayOneShot(Sdrop);
			while(true)
			{
                // Each frame moves timeScale 5% of the way to zero, e.g. 1 → 0.95 → 0.9025, so it
                // eases down; with music on, the pitch follows it.
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0, 0.05f);
                
                if(Game.options.music)
                    MusicSwapper.itself.GetComponent<AudioSource>().pitch = Time.timeScale;
					
				if(timeout < Time.unscaledTime)
					break;
					
				yield return null;
			}
			
        }			
        
        // Restored on both the slowed and the instant path.
        Time.timeScale = 1;
        MusicSwapper.itself.GetComponent<AudioSource>().pitch = 1;
		CameraScript.itself.StopAnyTargeting();
        Game.mutex = false;
        
        GetComponent<AudioSource>().PlayOneShot(Skick);
        
        localPlayer.SetKinematic(false);
        ball.GetComponent<Rigidbody2D>().isKinematic = false;
        // Team true launches left, otherwise right, at (±200, 30), so the shot is mostly
        // horizontal.
        ball.GetComponent<Rigidbody2D>().velocity = (localPlayer.team)?( Vector3.left * 200f + Vector3.up * 30):(Vector3.right * 200f + Vector3.up*30);
        
        // Objects without a Ball component skip SuperFlyActivate.
        if(ball.GetComponent<Ball>())
            ball.GetComponent<Ball>().SuperFlyActivate();
        
        GameObject explosion = Instantiate(superKickExplosion, ball.transform.position, Quaternion.identity) as GameObject;
        // Parenting keeps the explosion on the ball until it is destroyed two seconds later.
        explosion.transform.parent = ball.transform;
				
        Destroy(explosion, 2.0f);
        Destroy(fire);
        
        // Removing the component makes the power single-use; SuperKicker's null check then allows
        // a new one to be added.
        Destroy(this);
        
        yield return null;
    }

    public IEnumerator KickThePlayer()
    {
        Game.mutex = true;
        // Team decides the impulse direction after the pause.
        bool localPlayerTeam = Game.bodies[localPlayerNumber].team;
        if(!Game.options.instantFireleg)
        {
            // Full freeze: timeScale 0 and music stopped, then three unscaled waits of 0.2s, 0.65s
            // and 0.65s (1.5s in total), with the camera aimed first at the kicker and then at the
            // victim.
            Time.timeScale = 0;
            MusicSwapper.itself.play = false;
            
            GetComponent<AudioSource>().PlayOneShot(Sprep);
            
            float timeout = Time.unscaledTime + 0.2f;
            while(true)
			{
				if(timeout < Time.unscaledTime)
					break;
					
				yield return null;
			}
            	
            CameraScript.itself.SetTargetingLinear(transform.position, 0.25f, 9);
            
            timeout = Time.unscaledTime + 0.65f;
            while(true)
			{
				if(timeout < Time.unscaledTime)
					break;
					
				yield return null;
			}
            
			CameraScript.itself.SetTargetingLinear(kickedCollider.transform.position, 0.25f, 6);
			
			
            timeout = Time.unscaledTime + 0.65f;
            while(true)
			{
				if(timeout < Time.unscaledTime)
					break;
					
				yield return null;
			}
			
			CameraScript.itself.StopAnyTargeting();
            
			MusicSwapper.itself.play = true;
			
			Time.timeScale = 1;

        }
        
        // Body index comes from the victim collider's leading digit; the 500 impulse along the
        // leg's right vector is negated for team true, the same direction rule as KickTheBall.
        Game.bodies[kickedCollider.name[0] - 48].GetComponent<Rigidbody2D>().AddForce(transform.right * 500f * ((localPlayerTeam)?-1:1),ForceMode2D.Impulse );
        
        GetComponent<AudioSource>().PlayOneShot(Skick);
        
        GameObject explosion = Instantiate(superKickExplosion, kickedCollider.transform.position, Quaternion.identity) as GameObject;
        explosion.transform.parent = kickedCollider.transform;
        // Cleared only after the impulse, so other kicks stay blocked until this one lands.
        Game.mutex = false;
        
        Destroy(fire);
        
        Destroy(explosion, 2.0f);
        
        Destroy(this);
        
        yield return null;
    }
    
    /// <summary>
    /// Restart handler: undoes what a half-finished sequence can leave behind (fire, mutex,
    /// kinematic player and ball, stopped or pitched music, camera targeting), then stops the
    /// coroutines and removes itself.
    /// </summary>
    void Terminate()
    {
        if(fire != null)
            Destroy(fire);
        Game.mutex = false;
        Game.bodies[localPlayerNumber].SetKinematic(false);

        MusicSwapper.itself.play = true;
        MusicSwapper.itself.GetComponent<AudioSource>().pitch = 1f;

        // ball is only set once a ball or anvil kick has started.
        if(ball != null)
            ball.GetComponent<Rigidbody2D>().isKinematic = false;
            
        CameraScript.itself.StopAnyTargeting();
        StopAllCoroutines();
        Destroy(this);
    }

    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        // Game.mutex is static, so a running sequence from any player blocks this one unless
        // instantFireleg is on.
        if(Game.mutex && !Game.options.instantFireleg)
            return;

        if(alreadyKicked)
            return;

        // Needs leg speed above √32 ≈ 5.66; slower contact does not kick.
        if(GetComponent<Rigidbody2D>().velocity.sqrMagnitude <= 32)
            return;
        
        if(collisionInfo.collider.name == "Ball(Clone)")
        {
            alreadyKicked = true;
            ball = collisionInfo.gameObject;
            StartCoroutine(KickTheBall());
        }
        else if(collisionInfo.collider.name.Length == 1 && collisionInfo.collider.name[0] >= '0' && collisionInfo.collider.name[0] <= '9')
        {
            int n = collisionInfo.collider.name[0] - 48;
            BodyScript kicked = Game.bodies[n];
            
            BodyScript localPlayer = Game.bodies[localPlayerNumber];
            
            // For dead players and teammates alreadyKicked stays false, so a later hit can still
            // fire.
            if(!kicked.dead && kicked.team != localPlayer.team)
            {
                alreadyKicked = true;
                kickedCollider = collisionInfo.collider;
                StartCoroutine(KickThePlayer());
            }
        }
		else if(collisionInfo.collider.name == "Anvil(Clone)")
		{
            alreadyKicked = true;
            ball = collisionInfo.gameObject;
            StartCoroutine(KickTheBall());
		}
    }

    void OnDestroy()
    {
        // Runs on any destruction, including the Destroy(this) calls above, so it also resets
        // music play and mutex.
        Game.itself.RestartEvent -= Terminate;
        
        // Skips the music reset when MusicSwapper.itself is null or destroyed.
        if(MusicSwapper.itself)
            MusicSwapper.itself.play = true;
        
        Game.mutex = false;
    }
    
}
