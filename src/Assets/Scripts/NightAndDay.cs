/*
 * Runs a day/night cycle from time since level load. This object moves on a sine wave, and the
 * sunscreen alpha and special light follow the same wave; light particles run only while that
 * light is bright. When the height crosses -5 it swaps the active Day and Night player objects,
 * flips the Player's facing and sets its speed to 2 at night or 5 by day.
 */
using UnityEngine;
using System;

[Serializable]
public class NightAndDay : MonoBehaviour
{
	public float timeScale;
	
	private bool night;
	
	public GameObject sunscreen;

    public GameObject player;
    private GameObject playerDay;
    private GameObject playerNight;
    private Player playerComponent;
    private Light specialLight;
	
	public NightAndDay ()
	{
		timeScale = 0.1f;
		night = true;
	}

	public virtual void Start ()
	{
		playerDay = GameObject.FindWithTag("Day");
        playerNight = GameObject.FindWithTag("Night");
        playerComponent = player.GetComponent<Player>();
        specialLight = GameObject.FindWithTag("SpecialLight").GetComponent<Light>();
	}

	public virtual void Update ()
	{
		// Move the sun up and down over time
        float mult = Mathf.Sin(2.0f * Mathf.PI * Time.timeSinceLevelLoad * timeScale);
		// Height runs from -20 to 10 and is below -5 exactly when the sine is negative, so night
		// and day each last half of a 1/timeScale period (5 s each at 0.1).
		float y = mult * 15 - 5;
		Vector3 position = gameObject.transform.position;
		position.y = y;
		gameObject.transform.position = position;

        // Darken screen at night
        float opacity = 0.6f + (mult / 0.4f);
        Color col = sunscreen.GetComponent<Renderer>().material.color;
        col.a = opacity;
        sunscreen.GetComponent<Renderer>().material.color = col;

        // Dim the special light with the sun
        specialLight.intensity = opacity / 4.0f;
        ParticleSystem lightParticles = (ParticleSystem)gameObject.GetComponentInChildren(typeof(ParticleSystem));
        if (specialLight.intensity > 0.7f)
        {
            if (! lightParticles.isPlaying) lightParticles.Play();
        }
        else if (lightParticles.isPlaying)
        {
            lightParticles.Stop();
        }

		if (y < -5 && ! night)
		{
			night = true;
            playerDay.SetActive(false);
            playerNight.SetActive(true);
            playerComponent.facingRight = ! playerComponent.facingRight;
            playerComponent.velocity = 2;
		}
		if (y > -5 && night)
		{
			night = false;
            playerDay.SetActive(true);
            playerNight.SetActive(false);
            playerComponent.facingRight = ! playerComponent.facingRight;
            playerComponent.velocity = 5;
		}
	}
	public virtual void Main ()
	{
	}
}
