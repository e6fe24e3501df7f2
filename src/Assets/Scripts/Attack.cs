/*
 * Reads keyboard input each frame and fires animator triggers on this object. Enter or Return
 * starts the special attack only when the parent's Player reports a full special bar, which is
 * then emptied; Space starts a normal attack.
 */
using UnityEngine;
using System;

[Serializable]
public class Attack : MonoBehaviour
{
	public float damage;
    public float soundDelay;
	
	public Attack ()
	{
		damage = 10;
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		Animator animator = gameObject.GetComponent("Animator") as Animator;
        Player player = (Player)transform.parent.GetComponent(typeof(Player));
        if (Input.GetKey("enter") || Input.GetKey("return"))
        {
            if (player.CanUseSpecial())
            {
                animator.SetTrigger("special_attack");
                player.UseSpecial();
            }
        }
        if (Input.GetKey("space"))
        {
            animator.SetTrigger("attack");
        }
	}
	public virtual void Main ()
	{
	}
}
