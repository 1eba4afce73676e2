/*
 * Shows the caboose provision as a vertical bar. The fill sprite slides down by its own height
 * times the empty fraction, so a full stock sits at zero offset.
 */
using UnityEngine;

public class CabooseUI : RoomUI
{
	public SpriteRenderer frame;
	public SpriteRenderer fillBar;
	float barOffset;

	override protected Room GetTargetRoom ()
	{
		return caboose;
	}

	protected override void Awake ()
	{
		base.Awake ();
		barOffset = -fillBar.sprite.bounds.size.y;
	}

	override protected void FixedUpdate ()
	{
		base.FixedUpdate ();

		float s = (float)(caboose.provision / caboose.maxProvision);
		// NaN arises when provision and maxProvision are both zero; the bar then stays where it
		// was.
		if (float.IsNaN (s))
			return;

		fillBar.transform.localPosition = new Vector3 (0, (1 - s) * barOffset);
	}
}
