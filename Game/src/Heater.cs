/*
 * Produces warmth each step: baseWarmth while switched on, plus crewPresenceWarmth times the share
 * of crew inside. For example, 2 of 8 crew add 0.125. Need grows as ship heat falls, up to 0.5 at
 * zero heat.
 */
using System.Linq;
using UnityEngine;

public class Heater : Room
{
	[Header("Readouts")]
	public double warmth;
	[Header("Settings")]
	public double baseWarmth = 1;
	public double crewPresenceWarmth = 0.5;

	protected override void Awake ()
	{
		base.Awake ();
		heater = this;
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();

		warmth = 0;

		if (on)
			warmth += baseWarmth;

		// Guards the division when the crew list is empty.
		if (crew.Count > 0)
			warmth += crewPresenceWarmth * crew.Count (man => man.room == this) / crew.Count;
	}

	public override double CalculateNeed (Crewman man)
	{
		return (1d - ship.heat) * 0.5;
	}
}
