/*
 * Central simulation clock and win/lose judge. Each physics step it advances scaled time and adds
 * progress in proportion to throttle. It derives temperature and icing delay from Perlin noise
 * over time and progress, runs the icing countdown while the ship is stopped, counts living crew,
 * and checks end conditions in a fixed order. Start tops the crew up by instantiating prefabs.
 */
using System.Linq;
using UnityEngine;

public class Game : GameBehaviour
{
	[Header("Settings")]
	public double fullThrottleGameTime = 60;

	[Range(0.1f, 10)]
	public double simulationSpeed = 1;

	public double minIcingDelay = 5;
	public double maxIcingDelay = 15;
	public double minTemp = -60d;
	public double maxTemp = -30d;
	public double tempProgressVolatility = 5;
	public double tempTimeVolatility = 0.01;
	public Crewman crewmanPrefab;
	public int startCrew = 8;

	[Header("Readouts")]
	public double dt;

	public double time = 0;

	[Range(0f, 1f)]
	public double progress = 0;

	public double relativeTemp;
	public double temp;

	public double icingDelay;
	public double icingTimer;

	public bool isWin = false;
	public bool isFail = false;
	public string failReason;
	public string failTip;
	public int crewCount = 1;

	void Awake ()
	{
		game = this;
	}

	void Start ()
	{
		// Counting from the current crew size lets crewmen already in the scene count toward
		// startCrew.
		for (int i = crew.Count; i < startCrew; i++)
			Instantiate (crewmanPrefab);
		crewCount = crew.Count;
	}

	void FixedUpdate ()
	{
		dt = Time.fixedDeltaTime * simulationSpeed;
		time += dt;
		// At throttle 1 with the default 60, progress reaches 1 after 60 simulated seconds; half
		// throttle takes 120.
		progress += ship.throttle / fullThrottleGameTime * dt;
		var perl = time * tempTimeVolatility + progress * tempProgressVolatility;
		// The noise value lerps temperature between -60 and -30 and the icing delay between 5 and
		// 15 seconds, so colder weather freezes a stopped ship sooner.
		relativeTemp = Mathf.PerlinNoise ((float)perl, 0);
		temp = Mathd.Lerp (minTemp, maxTemp, relativeTemp);

		icingDelay = Mathd.Lerp (minIcingDelay, maxIcingDelay, relativeTemp);
		// Any nonzero throttle refills the timer, and dropping below zero fails the game. Example:
		// relativeTemp 0.5 gives a 10-second delay while stopped.
		if (ship.throttle != 0)
			icingTimer = icingDelay;
		else if (icingTimer >= 0)
			icingTimer -= dt;

		crewCount = crew.Count(c => !c.dead);

		// Order matters: reaching the goal takes precedence, and only the first failing check is
		// reported. Fail also disables this component, freezing the clock.
		if (progress >= 1)
			Win ();
		else if (icingTimer < 0)
			Fail ("The ship is stuck in ice", "Tip: avoid long stops, especially in cold weather");
		else if (ship.power <= 0)
			Fail ("Power output reached zero", "Tip: overloaded reactor degrades faster");
		else if (crewCount == 0) {
			// Guesses the likely cause of death, checking heat first, then food, and defaulting to
			// lighting.
			var tip = string.Empty;
			if (ship.heat <= 0.1)
				tip = "Tip: low heat levels prompt sickness";
			else if (caboose.provision < 0.1)
				tip = "Tip: men tend to starve without food";
			else
				tip = "Tip: poor illumination may lead to injury";
			Fail ("All crew members are dead", tip);
		}
	}

	public void Win ()
	{
		isWin = true;
	}

	public void Fail (string reason, string tip = "")
	{
		isFail = true;
		failReason = reason;
		failTip = tip;
		enabled = false;
	}
}
