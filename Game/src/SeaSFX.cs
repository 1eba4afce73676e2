/*
 * Sets the AudioSource volume each fixed step to gain times volumeCurve at visualThrottle; with
 * the default curve, throttle 0.5 gives 0.35.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SeaSFX : GameBehaviour {
    AudioSource source;
    public float gain = 1f;
    public AnimationCurve volumeCurve = AnimationCurve.Linear(0f, 0f, 1f, 0.7f);

    void Awake() {
        source = GetComponent<AudioSource>();
    }

    void FixedUpdate() {
        source.volume = gain * volumeCurve.Evaluate(ship.visualThrottle);
    }
}
