/*
 * Fades in a frost overlay as the icing countdown runs out. The elapsed fraction of the delay is
 * remapped so nothing shows before the threshold, then eased in unscaled time.
 */
using JamSuite;
using UnityEngine;

public class IcingOverlayUI : GameBehaviour
{
	public SpriteRenderer overlay;
	public SpriteMask mask;
	public float threshold = 0.75f;
	public float fadeSpeed = 6;

	void FixedUpdate ()
	{
		var dist = 1 - (float)(game.icingTimer / game.icingDelay);
		// NaN occurs when timer and delay are both zero. Otherwise, timer 1 of delay 10 gives 0.9,
		// which remaps to 0.6.
		if (float.IsNaN (dist))
			return;
		dist = Mathf.InverseLerp (threshold, 1, dist);
		overlay.color = overlay.color.WithA (Mathf.Lerp (overlay.color.a, dist, Time.unscaledDeltaTime * fadeSpeed));
		mask.alphaCutoff = Mathf.Lerp (mask.alphaCutoff, dist + 0.5f, Time.unscaledDeltaTime * fadeSpeed);
	}
}
