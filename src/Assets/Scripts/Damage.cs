/*
 * Makes this object's collider a hit box only while the parent animator's Attack Layer is in the
 * Attack or special_attack state, and plays a swing sound when that starts. The trigger callback
 * then applies random damage to any Enemy or Player collider it touches.
 */
using UnityEngine;
using System;

[Serializable]
public class Damage : MonoBehaviour
{
	public float maxDamage;
    private bool attack;
	
	public Damage ()
	{
		maxDamage = 10;
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
        Collider collider = gameObject.GetComponent("Collider") as Collider;
        AudioSource sound = gameObject.GetComponent("AudioSource") as AudioSource;
        AudioSource parentSound = (AudioSource)gameObject.GetComponentInParent(typeof(AudioSource));
        Animator animator = (Animator)gameObject.GetComponentInParent(typeof(Animator));
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(animator.GetLayerIndex("Attack Layer"));
        bool attackEnabled = stateInfo.IsName("Attack") || stateInfo.IsName("special_attack");
        collider.enabled = attackEnabled;
        // Plays on the first frame of an attack state, and again during a long attack once both
        // this sound and the parent's sound have stopped.
        if (attackEnabled && (!attack || (! sound.isPlaying && !parentSound.isPlaying)))
        {
            attack = true;
            sound.Play();
        }
        if (!attackEnabled && attack)
        {
            attack = false;
        }
	}

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // Enemies lose between half and all of maxDamage; with the default 10 that is 5 to 10
            // per hit.
            other.GetComponent<Enemy>().health -= UnityEngine.Random.Range(maxDamage*0.5f, maxDamage);
        }
        if (other.CompareTag("Player"))
        {
            // Players take 10% to 100% of maxDamage through ReceiveDamage, so the hit also charges
            // their special bar.
            other.GetComponent<Player>().ReceiveDamage(UnityEngine.Random.Range(maxDamage*0.1f, maxDamage));
        }
    }

	public virtual void Main ()
	{
	}
}
