/*
 * Wanders the AudioSource stereo pan around its value at Awake by smooth noise of panAmplitude;
 * different panSeed values give different paths.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundWanderFX : MonoBehaviour {
    public float panAmplitude = 0.2f;
    public float panFrequency = 0.2f;
    public float panSeed = 1f;
    AudioSource source;
    float startPan;

    void Awake() {
        source = GetComponent<AudioSource>();
        startPan = source.panStereo;
    }

    void Update() {
        source.panStereo = startPan + SFX.Noise(panAmplitude, panFrequency, panSeed);
    }
}
