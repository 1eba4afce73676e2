/*
 * Food room. While switched on, it cooks provision up to a cap. Each physics step it feeds hungry
 * crew standing inside from that stock until the stock runs out.
 */
using UnityEngine;

public class Caboose : Room
{
	[Header("Readouts")]
	public double provision;

	[Header("Settings")]
	public double maxProvision = 10;
	public double startProvision = 7;
	public double cookingSpeed = 0.3;
	public double feedingSpeed = 0.5;

	protected override void Awake ()
	{
		base.Awake ();
		caboose = this;
	}

	void OnEnable ()
	{
		provision = startProvision;
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();

		if (on)
			provision = System.Math.Min (provision + cookingSpeed * game.dt, maxProvision);

		var meal = feedingSpeed * game.dt;

		if (provision > 0)
			foreach (var man in crew)
				if (man.room == this && man.hunger > 0) {
					// Feed always returns the whole meal, so the stock can dip below zero by up to
					// one meal before the loop stops.
					provision -= man.Feed (meal);
					if (provision <= 0)
						break;
				}
	}

	public override double CalculateNeed (Crewman man)
	{
		// Need rises linearly with hunger; for example, hunger 2 of maxHunger 4 gives 0.5. The 1.0
		// factor forces floating-point division.
		return 1.0 * man.hunger / man.maxHunger;
	}
}
