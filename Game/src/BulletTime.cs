using UnityEngine;

/// <summary>
/// While any instance is enabled, the simulation halts and time slows to a tenth. A shared counter
/// restores both only when the last instance disables.
/// </summary>
public class BulletTime : GameBehaviour
{
	static int guard = 0;

	void OnEnable ()
	{
		if (guard++ == 0) {
			game.simulationSpeed = 0;
			Time.timeScale = 0.1f;
		}
	}

	void OnDisable ()
	{
		if (--guard == 0) {
			game.simulationSpeed = 1;
			Time.timeScale = 1;
		}
	}
}
