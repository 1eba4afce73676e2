/*
 * Feeds the ice Animator with whether the ship is moving and a growth speed of minIcingDelay over
 * icingDelay. That ratio is 1 in the coldest weather and down to a third in the warmest with
 * default settings. PlayGrowth and PlayShatter swap between the growth and shatter sounds.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IcingFX : GameBehaviour
{
	public AudioSource growthSource;
	public AudioSource shatterSource;
	Animator animator;
	int movingHash;
	int growthSpeedHash;

	void Awake ()
	{
		animator = GetComponent<Animator> ();
		movingHash = Animator.StringToHash ("Moving");
		growthSpeedHash = Animator.StringToHash ("GrowthSpeed");
	}

	void FixedUpdate ()
	{
		animator.SetBool (movingHash, ship.throttle > 0);
		animator.SetFloat (growthSpeedHash, (float)(game.minIcingDelay / game.icingDelay));
	}

	public void PlayGrowth ()
	{
		shatterSource.Stop ();
		growthSource.Play ();
	}

	public void PlayShatter ()
	{
		// Shatter volume follows how far the growth clip has played; for example, halfway gives
		// 0.3. At time zero a fixed 0.6 volume and 1.4 pitch are used instead.
		if (growthSource.time == 0) {
			shatterSource.volume = 0.6f;
			shatterSource.pitch = 1.4f;
		} else {
			shatterSource.volume = (growthSource.time / growthSource.clip.length) * 0.6f;
			shatterSource.pitch = 1.5f;
		}
		growthSource.Stop ();
		shatterSource.Play ();
	}
}
