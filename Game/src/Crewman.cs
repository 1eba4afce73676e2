/*
 * Simulates one crew member. Every think interval it picks the room with the highest need, walks
 * to its current room's door and fades through a coroutine into the target room, then wanders
 * inside. Hunger rises on a timer and falls through Feed, and Heal lowers sickness. Sickness grows
 * with cold ship heat and with accidents while walking in unlit rooms. Reaching maxHunger or three
 * sickness points calls Die, which ragdolls the puppet and destroys the object. Instances join the
 * shared crew list in Awake and leave it when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using JamSuite;
using UnityEngine;

public class Crewman : GameBehaviour
{
	[Header("Settings")]
	public TextAsset nameList;

	public Transform puppet;
	public int maxHunger = 4;
	public double hungerInterval = 12.5;
	public double maxSicknessChance = 0.001;
	public AnimationCurve sicknessChanceCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
	public double accidentChance = 0.001;

	[TextArea (5, 15)]
	public string accidentSpintax =
		"{stumbled|tripped|hit a wall}" +
		" in the dark and broke {a leg|an arm|a rib|a toe|his nose}";

	public double thinkInterval = 0.5;
	public double walkSpeed = 0.1;
	public double walkChance = 0.005;
	public float transitionTime = 1;
	public float fadeTime = 0.25f;

	[Header("Readouts")]
	public bool dead = false;

	public int sickness = 0;
	public int hunger = 0;
	public double hungerTimer;
	public double mealProgress = 0;

	public Room room;
	public Room targetRoom;
	public float targetPointInRoom;
	public double thinkTimer;
	public double utmostNeed;
	public float transitionTimer;
	public bool inTransition;
	public bool standing = true;

	Animator animator;
	int speedHash;
	int locoHash;
	Anima2D.Ik2D[] ik;
	Rigidbody2D[] limbs;
	SpriteRenderer[] renderers;

	void Awake ()
	{
		// The name is drawn in Awake, so the GameObject is renamed as soon as it exists.
		name = CrewNamer.BorrowName (nameList);
		animator = GetComponentInChildren<Animator> ();
		speedHash = Animator.StringToHash ("Speed");
		locoHash = Animator.StringToHash ("Loco");
		ik = GetComponentsInChildren<Anima2D.Ik2D> ();
		limbs = GetComponentsInChildren<Rigidbody2D> ();
		// Passing true includes renderers on inactive children, so fades reach every sprite.
		renderers = GetComponentsInChildren<SpriteRenderer> (true);
		crew.Add (this);
	}

	void OnDestroy ()
	{
		crew.SwapRemove (this);
	}

	void Start ()
	{
		// Every crewman starts at the cabins door with a random wander target there. This relies
		// on Cabins having set the shared field in its Awake.
		WarpToRoom (GameBehaviour.cabins);
		targetRoom = GameBehaviour.cabins;
		targetPointInRoom = GameBehaviour.cabins.GetRandomFloorPoint ();
		hungerTimer = hungerInterval;
		// A random first think delay staggers decisions so the crew do not all re-plan on the same
		// step.
		thinkTimer = UnityEngine.Random.value * thinkInterval;
	}

	void FixedUpdate ()
	{
		// During a room transition the coroutine owns position, so hunger, sickness and movement
		// all pause.
		if (inTransition)
			return;

		//Ignore this frame update if we're preforming any animation (e.g. stumbling)
		if (animator.GetCurrentAnimatorStateInfo (0).shortNameHash != locoHash)
			return;

		// Same formula as Game.dt, computed locally.
		var dt = Time.fixedDeltaTime * game.simulationSpeed;

		// Re-planning: each room's need, less 0.1 if unlit, is compared, and the highest positive
		// value wins, with ties keeping the earlier room. The target switches only if that need
		// exceeds 0.1, or if there is no target. Example: hunger 1 of 4 gives a lit caboose 0.25,
		// which beats cabins at 0.1 and exceeds 0.1, so the crewman heads for the caboose.
		if (thinkTimer <= 0 || !targetRoom) {
			thinkTimer = thinkInterval;
			Room bestRoom = targetRoom;
			utmostNeed = 0;
			foreach (var r in rooms) {

				var need = r.CalculateNeed (this);
				if (!r.lit)
					need -= 0.1;

				if (need <= utmostNeed)
					continue;

				utmostNeed = need;
				bestRoom = r;
			}
			if (utmostNeed > 0.1 || !targetRoom)
				targetRoom = bestRoom;
		}
		thinkTimer -= dt;

		// The crewman first walks to the current room's door. The coroutine sets inTransition
		// before its first yield, so arrival starts only one transition.
		if (targetRoom != room) {
			if (MoveTowardsFloorPoint (room.doorX, dt))
				StartCoroutine (DoTransition (targetRoom));
		} else if (MoveTowardsFloorPoint (targetPointInRoom, dt)) {
			// Once standing at the target point, each step has walkChance to pick a new wander
			// point.
			if (UnityEngine.Random.value < walkChance)
				targetPointInRoom = room.GetRandomFloorPoint ();
		}

		// Every hungerInterval simulated seconds, hunger rises by one. With defaults of 12.5 and
		// 4, an unfed crewman starves after about 50 seconds.
		if (hungerTimer <= 0) {
			hungerTimer = hungerInterval;
			if (++hunger >= maxHunger)
				Die ("starved to death");
		} else {
			hungerTimer -= dt;
		}

		// Lower heat gives a larger curve input. With the default linear curve and heat 0.25, each
		// step's sickness chance is 0.001 × 0.75 = 0.00075.
		var tempEval = sicknessChanceCurve.Evaluate ((float)(1.0 - ship.heat));
		if (UnityEngine.Random.value < maxSicknessChance * tempEval) {
			sickness++;

			// Sickness caught in the heater within half a unit of its floor centre is reported as
			// a burn instead.
			if (room == heater && Mathf.Abs (room.WorldToFloorPoint (transform.position)) < 0.5f)
				ui.Report (string.Format ("{0} hugged the boiler and got burnt", name));
			else if (sickness == 1)
				ui.Report (string.Format ("{0} is sick", name));
			else
				ui.Report (string.Format ("{0} is feeling worse", name));
		}

		// Accidents happen only while walking in an unlit room.
		if (!room.lit && !standing && UnityEngine.Random.value < accidentChance) {
			sickness++;
			ui.Report (name + " " + Spinner.Spin (accidentSpintax));
			Stumble ();
		}

		if (sickness >= 3)
			Die ("died of sickness");
	}

	/// <summary>
	/// Uses unscaled time, so fades and the pause between rooms run at real speed regardless of
	/// time scale. The loops after each fade set exact alpha, because the stepped t can stop short
	/// of the end value.
	/// </summary>
	IEnumerator DoTransition (Room targetRoom)
	{
		inTransition = true;

		//Fade Out
		for (float t = 0; t <= fadeTime; t += Time.unscaledDeltaTime) {
			foreach (var r in renderers)
				r.color = r.color.WithA (1 - t / fadeTime);
			yield return null;
		}
		foreach (var r in renderers)
			r.color = r.color.WithA (0);

		WarpToRoom (targetRoom);
		yield return new WaitForSecondsRealtime (transitionTime);

		//Fade In
		for (float t = 0; t <= fadeTime; t += Time.unscaledDeltaTime) {
			foreach (var r in renderers)
				r.color = r.color.WithA (t / fadeTime);
			yield return null;
		}
		foreach (var r in renderers)
			r.color = r.color.WithA (1);

		inTransition = false;
	}

	/// <summary>
	/// Moves along the room's floor axis toward targetX at walkSpeed per simulated second. It
	/// returns true once within 0.1, stopping the walk animation and marking the crewman as
	/// standing. The puppet faces yaw 0 when moving toward smaller floor values and 180 otherwise.
	/// </summary>
	bool MoveTowardsFloorPoint (float targetX, double dt)
	{
		var pos = room.WorldToFloorPoint (transform.position);
		if (Mathf.Abs (pos - targetX) < 0.1f) {
			animator.SetFloat (speedHash, 0);
			standing = true;
			return true;
		}
		var targetAxisAngle = targetX < pos ? 0f : 180f;
		if (!Mathf.Approximately (puppet.localEulerAngles.y, targetAxisAngle)) {
			puppet.localEulerAngles = puppet.localEulerAngles.WithY (targetAxisAngle);
		}
		pos = Mathf.MoveTowards (pos, targetX, (float)(walkSpeed * dt));
		transform.position = room.FloorToWorldPoint (pos);
		animator.SetFloat (speedHash, (float)(walkSpeed * game.simulationSpeed));
		standing = false;
		return false;
	}

	/// <summary>
	/// A null room is ignored. Otherwise the crewman is parented without keeping world position,
	/// then placed at the room's door.
	/// </summary>
	public void WarpToRoom (Room room)
	{
		if (!room)
			return;
		this.room = room;
		transform.SetParent (room.transform, false);
		transform.position = room.GetDoorWorldPoint ();
	}

	/// <summary>
	/// Each full unit of accumulated meal removes one hunger point, and any excess beyond 1 is
	/// dropped. The whole meal is returned for the caboose to subtract. Example: feedingSpeed 0.5
	/// with a 0.02 dt gives 0.01 per step, so one point takes 100 steps.
	/// </summary>
	public double Feed (double meal)
	{
		mealProgress += meal;
		if (mealProgress >= 1) {
			mealProgress = 0;
			if (hunger > 0)
				hunger--;
		}
		return meal;
	}

	public void Heal ()
	{
		if (sickness == 0)
			return;
		if (--sickness == 0)
			ui.Report (string.Format ("{0} is cured", name));
		else
			ui.Report (string.Format ("{0} is feeling better", name));
	}

	public void Stumble ()
	{
		animator.Play ("Stumble");
	}

	/// <summary>
	/// The dead flag makes repeat calls no-ops. Disabling the animator and IK and simulating the
	/// limb bodies hands the body to physics. Reparenting the puppet keeps the corpse in the scene
	/// after this object is destroyed.
	/// </summary>
	public void Die (string didWhat)
	{
		if (dead)
			return;

		animator.SetBool ("Dead", true);
		dead = true;
		enabled = false;
		ui.Report (string.Format ("{0} {1}", name, didWhat));

		animator.enabled = false;
		foreach (var i in ik)
			i.enabled = false;
		foreach (var limb in limbs)
			limb.simulated = true;

		puppet.SetParent (transform.parent);

		Destroy (gameObject);
	}
}
