/*
 * Turns this object every frame so its forward axis faces the target object's position.
 */
using UnityEngine;
using System;

[Serializable]
public class PointTo : MonoBehaviour
{
	public GameObject target;
	
	public PointTo ()
	{
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		gameObject.transform.LookAt(target.transform.position);
	}
	public virtual void Main ()
	{
	}
}
