/*
 * Drives the engine loop's volume and pitch from visual throttle through editable curves. By
 * default, volume rises to 0.4 of gain at full throttle and pitch goes from 1 at half throttle to
 * 1.6.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EngineSFX : GameBehaviour
{
	AudioSource source;
	public float gain = 1;
	public AnimationCurve volumeCurve = AnimationCurve.Linear (0f, 0f, 1f, 0.4f);
	public AnimationCurve pitchCurve = AnimationCurve.Linear (0.5f, 1f, 1f, 1.6f);

	void Awake ()
	{
		source = GetComponent<AudioSource> ();
	}

	void FixedUpdate ()
	{
		source.volume = gain * volumeCurve.Evaluate (ship.visualThrottle);
		source.pitch = pitchCurve.Evaluate (ship.visualThrottle);
	}
}
