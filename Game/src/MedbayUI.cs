/*
 * Shows the medbay heal countdown as a bar offset by its height times the remaining fraction,
 * reaching zero offset when the timer runs out.
 */
using UnityEngine;

public class MedbayUI : RoomUI
{
	public SpriteRenderer fillBar;
	float barOffset;

	override protected Room GetTargetRoom ()
	{
		return medbay;
	}

	protected override void Awake ()
	{
		base.Awake ();
		barOffset = -fillBar.sprite.bounds.size.y;
	}

	override protected void FixedUpdate ()
	{
		base.FixedUpdate ();

		float s = (float)(medbay.healTimer / medbay.healTime);
		// NaN occurs only when healTimer and healTime are both zero.
		if (float.IsNaN (s))
			return;

		fillBar.transform.localPosition = new Vector3 (0, (s) * barOffset);
	}
}
