/*
 * Mirrors one crewman's state on his widgets. The food mask slides left by its width times the
 * hunger fraction, and one sickness slot lights per sickness point.
 */
using UnityEngine;

public class CrewmanUI : MonoBehaviour
{
	public Crewman crewman;
	public SpriteMask foodBar;
	public SpriteRenderer[] sicknessSlots;
	float barOffset;

	void Awake ()
	{
		barOffset = -foodBar.sprite.bounds.size.x;
		foreach (var s in sicknessSlots)
			s.enabled = false;
	}

	void FixedUpdate ()
	{
		// barOffset is a float, so the product is computed before dividing; hunger 2 of 4 shifts
		// the mask by half its width.
		foodBar.transform.localPosition = new Vector3 (barOffset * crewman.hunger / crewman.maxHunger, 0);

		for (int i = 0; i < sicknessSlots.Length; i++)
			sicknessSlots [i].enabled = i < crewman.sickness;
	}
}
