/*
 * Sets the ray particle system's simulation speed from 0.1 when stopped to 1 at full visual
 * throttle.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class GodsRaysFX : GameBehaviour
{
	new ParticleSystem particles;
	ParticleSystem.MainModule main;
	public float minSpeed = 0.1f;
	public float maxSpeed = 1;

	void Awake ()
	{
		particles = GetComponent<ParticleSystem >();
		main = particles.main;
	}

	void FixedUpdate ()
	{
		main.simulationSpeed = Mathf.Lerp (minSpeed, maxSpeed, ship.visualThrottle);
	}
}
