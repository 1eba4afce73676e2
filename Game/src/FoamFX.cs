/*
 * Scales foam particle start speed by the ship's visual throttle, using the editor value read in
 * Awake as the full-throttle speed.
 */
using UnityEngine;

public class FoamFX : GameBehaviour
{
	new ParticleSystem particles;
	ParticleSystem.MainModule main;
	float maxSpeed;

	void Awake ()
	{
		particles = GetComponent<ParticleSystem >();
		main = particles.main;
		maxSpeed = main.startSpeedMultiplier;
	}

	void FixedUpdate ()
	{
		main.startSpeedMultiplier = maxSpeed * ship.visualThrottle;
	}
}
