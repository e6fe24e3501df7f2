/*
 * Sets this object's Light intensity every frame to slowly varying Perlin noise scaled into
 * roughly 2 to 6.
 */
using UnityEngine;
using System;

[Serializable]
public class Flicker : MonoBehaviour
{
	public Flicker ()
	{
	}

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		float intensity = Mathf.PerlinNoise(Time.time/4, UnityEngine.Random.Range(0, 0.1f)) * 4 + 2;
		gameObject.GetComponent<Light>().intensity = intensity;
	}
	public virtual void Main ()
	{
	}
}
