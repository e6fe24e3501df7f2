/*
 * Drives one spawned enemy. Each frame it moves toward the object tagged Player at a
 * noise-modulated speed, updates its facing, and attacks within 2 units. It also reacts to drops
 * in its public health field, which Damage lowers: a drop rescales the healthbar and plays the
 * sound. Falling below zero disables the collider, records the pose and reports a kill to the
 * Spawner, after which the enemy tips over and sinks in step with that sound until destroyed.
 */
using UnityEngine;
using System;

[Serializable]
public class Enemy : MonoBehaviour
{
	private GameObject player;

	public float maxVelocity;
	
	public bool facingRight;
	
	public float health;
	private float lastHealth;
    private float initialY;
    private Quaternion initialRot;

    public GameObject healthbar;
    public GameObject spawner;
	
	public Enemy ()
	{
		maxVelocity = 2;
		facingRight = true;
		health = 20;
	}

	public virtual void Start ()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		lastHealth = health;
	}

	public virtual void Update ()
	{
		Rigidbody rigidbody = gameObject.GetComponent("Rigidbody") as Rigidbody;
		Animator animator = gameObject.GetComponent("Animator") as Animator;
		
		Vector3 vToPlayer = player.transform.position - gameObject.transform.position;
		// Perlin noise lies roughly in 0..1, so speed varies smoothly from near 0 up to about
		// maxVelocity.
		float mult = maxVelocity * Mathf.PerlinNoise(Time.time/10, UnityEngine.Random.Range(0, 0.25f));
		float distToPlayer = vToPlayer.magnitude;
        rigidbody.velocity = vToPlayer.normalized * mult;
        // Uses x for facing unless it is within 0.1 of zero, then falls back to z; the 0.1 dead
        // zone keeps facing from flipping back and forth.
        float val = Mathf.Abs(vToPlayer.x) <= 0.1f ? vToPlayer.z : vToPlayer.x;
		if (val > 0.1f && !facingRight) facingRight = true;
		if (val < -0.1f && facingRight) facingRight = false;
		
		animator.SetFloat("speed", val);
		animator.SetBool("facingRight", facingRight);

		AudioSource sound = gameObject.GetComponent("AudioSource") as AudioSource;
		if (distToPlayer < 2 && ! sound.isPlaying)
		{
			animator.SetTrigger("attack");
		}

		if (health < lastHealth)
		{
			lastHealth = health;

			// Health 20 gives a bar scale of 2 and 5 gives 0.5; negative health clamps to 0.
			float scale = Mathf.Max(0, health / 10);
			Vector3 localScale = healthbar.transform.localScale;
			localScale.x = scale;
			healthbar.transform.localScale = localScale;

			sound.Play();

			// Disabling the collider here stops further trigger hits, and the position and
			// rotation saved here are the start points of the fall.
			if (health < 0)
			{
				Collider col = gameObject.GetComponent("Collider") as Collider;
				col.enabled = false;
                initialY = gameObject.transform.position.y;
                initialRot = gameObject.transform.rotation;
                spawner.GetComponent<Spawner>().KeepScore();
			}
		}

		if (health < 0)
		{
            float curve = sound.time / sound.clip.length;

            // Rotate over time till the sound completes
            Vector3 falldirection = Vector3.down;
            Quaternion fallrotation = Quaternion.LookRotation(gameObject.transform.forward, falldirection);
            // curve is the sound's playback fraction; log10(1 + 10·curve) reaches 1 at curve 0.9,
            // so the rotation is fully fallen by then while the sinking stays linear.
            gameObject.transform.rotation = Quaternion.Lerp(initialRot, fallrotation, Mathf.Log10(1 + curve * 10));

            // Lower the enemy over time
            Vector3 position = gameObject.transform.position;
            position.y = Mathf.Lerp(initialY, initialY - 2, curve);
            gameObject.transform.position = position;

            // Destroy when the sound completes
            if (curve > 0.95f)
            {
                Destroy(gameObject);
            }
		}
	}
	public virtual void Main ()
	{
	}
}
