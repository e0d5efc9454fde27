/*
 * Lives on a child of a player part. It sets the parent rigidbody's angular drag to 0, knocks back
 * any rigidbody with a one-character name that it hits, and plays effects when the hit is hard
 * enough. After lifetime seconds, or when Game raises RestartEvent, it restores the drag and
 * destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class BoxingGloveComponent : MonoBehaviour
{
    public AudioClip hitSound;
    public float magnMultiplier;
    public float lifetime;
    public float effectLowLimit;

    private ParticleSystem particleSystem;
    private AudioSource audioSource;

    private float oldAngularDrag;

    private int localPlayerNumber;

    void Start()
    {
        // The parent's first name character is a digit, e.g. "3" gives 3.
        localPlayerNumber = gameObject.transform.parent.name[0] - '0';
        Game.itself.RestartEvent += Terminate;
        particleSystem = GetComponent<ParticleSystem>();
        audioSource = GetComponent<AudioSource>();
        var body = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
        oldAngularDrag = body.angularDrag;
        body.angularDrag = 0;
        StartCoroutine(LegalDestroy());
    }

    IEnumerator LegalDestroy()
    {
        yield return new WaitForSeconds(lifetime);
        Terminate();
    }

    void Terminate()
    {
        var body = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
        body.angularDrag = oldAngularDrag;
        Destroy(gameObject);
    }

    /// <summary>
    /// Unsubscribes so restarts never reach a destroyed glove.
    /// </summary>
    private void OnDestroy()
    {
        Game.itself.RestartEvent -= Terminate;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        var body = collision.collider.GetComponent<Rigidbody2D>();
        // Player parts are named with a single digit.
        if (body != null && collision.collider.name.Length == 1)
        {
            body.AddForce(collision.relativeVelocity * magnMultiplier, ForceMode2D.Impulse);
            if (collision.relativeVelocity.sqrMagnitude > effectLowLimit)
            {
                particleSystem.Emit(5);
                audioSource.PlayOneShot(hitSound);
                audioSource.pitch = UnityEngine.Random.Range(0.5f, 0.45f);
            }
        }
    }
}
