/*
 * Declares a component with no behaviour of its own; its constructor and Main are empty.
 */
using UnityEngine;
using System;

[Serializable]
public class TakeDamage : MonoBehaviour
{
	public TakeDamage ()
	{
	}
	public virtual void Main ()
	{
	}
}
