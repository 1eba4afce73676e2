/*
 * Spins about local x at maxSpin times visualThrottle degrees per unscaled second.
 */
using UnityEngine;

public class ScrewRotor : GameBehaviour {
    public float maxSpin = 180f;

    void FixedUpdate() {
        transform.Rotate(Vector3.right, maxSpin*ship.visualThrottle*Time.fixedUnscaledDeltaTime);
    }
}
