/*
 * Eases a vignette toward the alarm tint while ship consumption exceeds power, and toward clear
 * otherwise. The rate scales with simulated dt, so the vignette freezes when the simulation is
 * halted.
 */
using UnityEngine;

public class ReactorOverlayUI : GameBehaviour
{
	public SpriteRenderer overlayVignette;
	public Color alarmColor = new Color32 (255, 0, 0, 150);
	public float fadeSpeed = 1;

	void FixedUpdate ()
	{
		var col = ship.consumption > ship.power ? alarmColor : Color.clear;

		overlayVignette.color = Color.Lerp (overlayVignette.color, col, (float)game.dt * fadeSpeed);
	}
}
