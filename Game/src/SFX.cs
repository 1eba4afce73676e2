/*
 * Returns Perlin noise rescaled to about -amp..amp, advancing on unscaled time.
 */
using JamSuite;
using UnityEngine; 

public static class SFX {
    public static float Noise(float amp, float freq, float seed) {
        return (Mathf.PerlinNoise(freq * Time.unscaledTime, seed) * 2f - 1f) * amp;
    }
}
