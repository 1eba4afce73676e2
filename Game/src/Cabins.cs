/*
 * Registers itself as the shared cabins room and gives every crewman the same constant need for
 * it.
 */
using UnityEngine;

public class Cabins : Room
{
	[Header("Settings")]
	public double baseNeed = 0.1;

	protected override void Awake ()
	{
		base.Awake ();
		cabins = this;
	}

	public override double CalculateNeed (Crewman man)
	{
		return baseNeed;
	}
}
