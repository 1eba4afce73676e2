/*
 * Scales a bubble particle system's start speed and emission rate with the ship's visual throttle.
 * The editor values read in Awake serve as the full-throttle maxima, so a stopped ship emits
 * nothing.
 */
using UnityEngine;

public class BubbleFX : GameBehaviour
{
	new ParticleSystem particles;
	ParticleSystem.MainModule main;
	ParticleSystem.EmissionModule emission;
	float maxSpeed;
	float maxRate;

	void Awake ()
	{
		particles = GetComponent<ParticleSystem >();
		main = particles.main;
		emission = particles.emission;
		maxSpeed = main.startSpeedMultiplier;
		maxRate = emission.rateOverTimeMultiplier;
	}

	void FixedUpdate ()
	{
		main.startSpeedMultiplier = maxSpeed * ship.visualThrottle;
		emission.rateOverTimeMultiplier = maxRate * ship.visualThrottle;
	}
}
