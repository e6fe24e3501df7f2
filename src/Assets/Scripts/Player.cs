/*
 * Controls the player. While theEnd is 0, arrow or WASD keys move the rigidbody along the ground,
 * child animators are updated, a hurt sound plays, and the health and power sliders are refreshed.
 * Health going below zero starts an ending sequence that theEnd steps through: the collider turns
 * off, the player falls, a magician spawns and both rise, the moon takes the magician's texture
 * and turns white, and the level reloads. ReceiveDamage charges specialBar, which Attack reads and
 * empties through CanUseSpecial and UseSpecial.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Player : MonoBehaviour
{
	public float velocity;
	
	private Vector3 groundNormal;
	
	public bool facingRight;
	
	public float health;
	
	private float lastHealth;
	
	public GameObject magician;
	
	public GameObject trackingCamera;
	
	public GameObject moon;
	
    public Material bright;
    public GameObject sunscreen;
	
	/// <summary>
	/// 0 means normal play; 1 through 9 are ending stages advanced by Update, and reaching 10
	/// reloads the level.
	/// </summary>
	public int theEnd;
	
	public float specialBar;
    public Slider healthSlider;
    public Slider powerSlider;
	
	public Player ()
	{
		velocity = 2;
        groundNormal = Vector3.up;
		facingRight = true;
		health = 100;
	}
	public virtual void Start ()
	{
		lastHealth = health;
        specialBar = 100;
	}
	
	public virtual void Update ()
	{
		if (theEnd > 0)
		{
			if (theEnd == 1)
			{
                // Disable collision
                theEnd = 2;
                gameObject.GetComponent<Collider>().enabled = false;
			}
			else if (theEnd == 2)
			{
				if (gameObject.transform.position.y < -2)
				{
					theEnd = 3;
				}
			}
			else if (theEnd == 3)
			{
				theEnd = 4;
				// Replaces the prefab reference with the spawned instance, which stage 4 then
				// moves.
				magician = (GameObject)Instantiate(magician, gameObject.transform.position + Vector3.down*5, Quaternion.identity);
				
                // Disable night/day cludges
                GameObject day = GameObject.FindWithTag("Day");
                if (day) day.SetActive(false);
                GameObject night = GameObject.FindWithTag("Night");
                if (night) night.SetActive(false);

                // Stop physics
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
			}
			else if (theEnd == 4)
			{
				// Each frame the player rises 0.1 and drifts back 0.025 while the magician rises
				// 0.2; the stage ends once the magician passes y 30.
				Vector3 position = gameObject.transform.position;
				position.y += 0.1f;
				gameObject.transform.position = position;

                position = gameObject.transform.position;
                position.z -= 0.025f;
                gameObject.transform.position = position;
				
				Vector3 magicianPosition = magician.transform.position;
				magicianPosition.y += 0.2f;
				magician.transform.position = magicianPosition;
				
				if (magician.transform.position.y > 30)
				{
					theEnd = 5;
				}
			}
			else if (theEnd == 5)
			{
                theEnd = 6;
                // Change the moon image to the same as the magician
                moon.GetComponent<Renderer>().material.mainTexture = magician.GetComponent<Renderer>().material.mainTexture;
			}
			else
			{
				// Color to white
				theEnd++;
                // Stages 6 to 9 each reapply the bright material, and the level reloads on the
                // fourth frame here, when theEnd reaches 10.
                moon.GetComponent<Renderer>().material = bright;
                sunscreen.GetComponent<Renderer>().material = bright;
				if (theEnd > 9)
				{
					Application.LoadLevel(Application.loadedLevel);
				}
			}
		} else {
            // Movement
            Rigidbody body = gameObject.GetComponent<Rigidbody>();

            // Find ground incline
            Component[] animators = gameObject.GetComponentsInChildren(typeof(Animator));
            RaycastHit hit = new RaycastHit();
            // The ground normal changes only when a 0.5-radius sphere cast within 2 units downward
            // hits a Ground collider; otherwise the last normal from here or OnCollisionStay is
            // kept.
            if (Physics.SphereCast(gameObject.transform.position, 0.5f, Vector3.down, out hit, 2.0f))
            {
                Debug.DrawRay(gameObject.transform.position, hit.normal, Color.magenta);
                if (hit.collider.CompareTag("Ground"))
                {
                	groundNormal = hit.normal;
                }
            }

            // A small push along the ground normal; movement still equals it when no key, or only
            // opposing keys, were pressed.
            Vector3 front = groundNormal * 0.1f;
            Vector3 movement = front;

            // Directions follow the slope. On flat ground with normal (0,1,0), back is (0,0,-1),
            // forward (0,0,1), right (1,0,0) and left (-1,0,0).
            Vector3 back = Vector3.Cross(groundNormal, Vector3.right);
            Vector3 forward = -back;
            Vector3 right = Vector3.Cross(groundNormal, forward);
            Vector3 left = -right;
            
            // Keyboard inputs
            if (Input.GetKey("left") || Input.GetKey("a")) movement += left;
            if (Input.GetKey("right") || Input.GetKey("d")) movement += right;
            if (Input.GetKey("up") || Input.GetKey("w")) movement += forward;
            if (Input.GetKey("down") || Input.GetKey("s")) movement += back;
            float val = 0;
            
            if (movement != front)
            {
            	// Directional raycast to check for limits
	            if (Physics.SphereCast(gameObject.transform.position + Vector3.up, 1, movement + Vector3.down, out hit, movement.magnitude * 3) && hit.collider.CompareTag("Limit"))
	            {
	            	// Hitting a Limit collider in the move direction replaces movement with that
	            	// surface's normal, pushing the player away from it.
	            	movement = hit.normal;
	            }
            
            	Vector3 bodyVelocity = body.velocity;
            	// Only x and z are driven; y keeps its physics velocity so gravity still applies.
            	bodyVelocity.x = movement.x * velocity;
            	bodyVelocity.z = movement.z * velocity;
            	body.velocity = bodyVelocity;
            	
            	Debug.DrawRay(gameObject.transform.position, movement, Color.red);
            
	            // Update animators
            	val = Mathf.Abs(movement.x) <= 0.1f ? movement.z : movement.x;
	            if (val > 0.1f && !facingRight) facingRight = true;
	            if (val < -0.1f && facingRight) facingRight = false;
            }
            
            // Every child animator gets the same speed and facing; speed stays 0 when no move was
            // made.
            int t = 0;
            while (t < animators.Length) {
            	((Animator)animators[t]).SetFloat("speed", val);
            	((Animator)animators[t]).SetBool("facingRight", facingRight);
				t++;
            }
            
            Debug.DrawRay(gameObject.transform.position, groundNormal, Color.cyan);
            Debug.DrawRay(gameObject.transform.position, Vector3.up, Color.yellow);

            // Sounds
			if (health < lastHealth)
			{
				lastHealth = health;
				AudioSource sound = gameObject.GetComponent("AudioSource") as AudioSource;
				if (!sound.isPlaying) sound.Play();
                
                // Health is clamped to 0 for display; negative health starts the ending at stage 1
                // on the next frame.
                healthSlider.value = Mathf.Max(0, health);

                // Game over
                if (health < 0)
                {
                    theEnd = 1;
                }
			}

            // Also update the power bar
            powerSlider.value = Mathf.Max(0, specialBar);
        }
	}

    /// <summary>
    /// Any contact with a Ground collider overwrites groundNormal; with several such contacts the
    /// last one in the array wins.
    /// </summary>
    public virtual void OnCollisionStay(Collision collisionInfo)
    {
		int t = 0;
		ContactPoint[] contacts = collisionInfo.contacts;
        while (t < contacts.Length) {
        	ContactPoint contact = contacts[t];
        	if (contact.otherCollider.CompareTag("Ground"))
        	{
        		groundNormal = contact.normal;
        	}
        	t++;
        }
    }
	
	public virtual void ReceiveDamage (float damage)
	{
        health -= damage;
        // Charging happens only while the bar is under 100. It adds 2.5 per damage point when
        // health stays above 50 and 4 per point otherwise, capped at 100. For example, 8 damage
        // taking health from 60 to 52 adds 20.
        if (specialBar < 100)
        {
            if (health > 50)
            {
                specialBar = Mathf.Min(100, specialBar + (damage*2.5f));
            } else {
                specialBar = Mathf.Min(100, specialBar + (damage*4));
            }
        }
	}
	
	public virtual bool CanUseSpecial ()
	{
		return specialBar >= 100;
	}
	
	public virtual void UseSpecial ()
	{
		specialBar = 0;
	}
	public virtual void Main ()
	{
	}
}
