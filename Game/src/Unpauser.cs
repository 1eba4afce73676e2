/*
 * Exposes a public Unpause that just calls pause.HidePause.
 */
using UnityEngine;

public class Unpauser : GameBehaviour {
    public void Unpause() {
        pause.HidePause();
    }
}
