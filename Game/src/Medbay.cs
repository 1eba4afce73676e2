/*
 * Heals sick crew one at a time. While switched on, it takes the first sick crewman standing
 * inside as patient and removes one sickness point every healTime simulated seconds until he is
 * cured. Switching off resets the timer. Need is 0.4 per sickness point.
 */
using UnityEngine;

public class Medbay : Room
{
	[Header("Readouts")]
	public Crewman patient;
	public double healTimer;

	[Header("Settings")]
	public double healTime = 3;

	protected override void Awake ()
	{
		base.Awake ();
		medbay = this;
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();

		if (!on) {
			ResetHealTimer ();
			return;
		}

		if (!patient) {
			foreach (var man in crew) {
				if (man.room != this || man.sickness == 0)
					continue;
				patient = man;
				break;
			}
			// The timer restarts whenever a new patient is sought, so each patient waits a full
			// healTime before the first point.
			ResetHealTimer ();
		}

		if (!patient)
			return;

		if (healTimer <= 0) {
			ResetHealTimer ();
			patient.Heal ();
			if (patient.sickness == 0)
				patient = null;
		} else {
			healTimer -= Time.fixedDeltaTime * game.simulationSpeed;
		}
	}

	public void ResetHealTimer ()
	{
		healTimer = healTime;
	}

	public override double CalculateNeed (Crewman man)
	{
		return man.sickness * 0.4d;
	}
}
