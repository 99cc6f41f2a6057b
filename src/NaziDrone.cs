/*
 * Drives an enemy that moves in straight lines between the spots in fightPositions instead of
 * following a navmesh. FightBehaviour periodically picks the nearest spot that sees the player,
 * lies 7 to maxAttackRange away and is more than 45 degrees off the drone's own bearing to the
 * player. Update then slides the body there while UpdateRotation and UpdateAnimation feed the
 * animator. While the player is visible the gun turns toward them and fires three-shot bursts on
 * the base cooldown. Death replaces the base version: the drone explodes, scatters its parts and
 * reports to the level manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NaziDrone : BaseEnemy 
{
	public AudioClip[] IdleSounds;
	public AudioClip[] AgroSounds;
	public AudioClip[] shootSounds;

	float lastIdleSounds;

	float lastHurtSound;

	public float movementX = 0;
	public float movementZ = 0;

	public AudioSource audioSource;

	float lastRotAngle;
	float rotDiff;

	Vector3 Delta;

	float lastDEltaChange;

	public Transform gunPoint1;
	public GameObject projectile;

	public Transform spawnPoint;
	public ParticleSystem spawnEffect;

	/// <summary>
	/// Vector3.zero means no target; Update and UpdateAnimation both treat it as standing still.
	/// </summary>
	Vector3 bestFightPosition;

	public Transform[] fightPositions;

	public GameObject metalImpact;

	public GameObject explosion;

	public GameObject[] parts;

	/// <summary>
	/// lastPositionChange holds the current spot for 2 to 6 seconds after a move; lastRandomChange
	/// paces random re-evaluations every 3 to 6 seconds.
	/// </summary>
	float lastPositionChange;
	float lastRandomChange;

	public float maxAttackRange = 40;

	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;

	public override void Awake()
	{
		base.Awake ();
		tr = transform;

		anim = GetComponentInChildren<Animator>();

		// Seeds the yaw tracked by UpdateRotation.
		lastRotAngle = tr.rotation.eulerAngles.y;
	}

	public override void Start()
	{
		base.Start ();
	}

	public float rotationSpeed = 240;

	public float speed = 3.0f;

	public override void Update()
	{
		// Paralysis freezes movement, the animator feed and sounds, and base.Update is skipped
		// too.
		if(!isDead && !paralyzed)
		{
			base.Update ();

			UpdateAnimation ();

			if(bestFightPosition != Vector3.zero)
			{
				// Moves the transform directly at speed units per second.
				tr.position = Vector3.MoveTowards (tr.position, bestFightPosition, speed * Time.deltaTime);
			}

			#region Sounds 
			if(aggro)
			{
				if(IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0.0f, 100.0f) < 50.0f)
				{
					lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);

					audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);	
				}	
			}
			#endregion
		}
	}

	#region Rotation
	void UpdateRotation()
	{
		var lookRotation = Quaternion.LookRotation (PlayerScript.instance.tr.position - tr.position);
		lookRotation.eulerAngles = new Vector3 (0, lookRotation.eulerAngles.y, 0);
		tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);

		// Yaw change since last frame, wrapped to -180..180.
		float angle = Mathf.Repeat(tr.eulerAngles.y - lastRotAngle + 180f, 360f) - 180f;

		// rotDiff eases toward -1, 0 or 1 at 2.5 per second instead of jumping, so going from
		// still to a full turn value takes 0.4 seconds.
		if(Mathf.Abs(angle) < 0.3f)
		{
			rotDiff = Mathf.MoveTowards (rotDiff, 0, 2.5f * Time.deltaTime);
		}
		else if(angle > 0)
		{
			rotDiff = Mathf.MoveTowards (rotDiff, 1, 2.5f * Time.deltaTime);
		}
		else
		{
			rotDiff = Mathf.MoveTowards (rotDiff, -1, 2.5f * Time.deltaTime);
		}

		lastRotAngle = tr.eulerAngles.y;

		anim.SetFloat ("rotation", rotDiff);
	}
	#endregion

	void UpdateAnimation()
	{
		// Uses a fixed 0.1-length step toward the target rather than actual displacement, so the
		// blend depends only on direction; none while there is no target (zero), as the drone then
		// holds still.
		Vector3 worldDeltaPosition = bestFightPosition == Vector3.zero ? Vector3.zero : (bestFightPosition - tr.position).normalized * 0.1f;

		float dx = Vector3.Dot(transform.right, worldDeltaPosition);
		float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2(dx, dy);

		float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

		// A near-zero deltaTime keeps the previous velocity.
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;

		// With the fixed 0.1 step, velocity nears 0.1 / deltaTime, about 6 at 60 frames per
		// second; arrival within 0.3 units ends the move.
		bool shouldMove = velocity.magnitude > 0.5f && Vector3.Distance(bestFightPosition, tr.position) > 0.3f;

		anim.SetBool("move", shouldMove);
		anim.SetFloat("Direction", velocity.x);
		anim.SetFloat("Speed", velocity.y);
	}

	public override void FightBehaviour()
	{
		base.FightBehaviour();

		UpdateRotation ();

		// Both checks below run only after the current spot's hold time has passed.
		if (Time.time > lastPositionChange) {
			// Moves away when the player is looking at and near the drone (both base-class
			// checks); on success the spot is held 2 to 6 seconds.
			if (PlayerLookingOnYou () && PlayerNearYou () && GetNewFightPosition ()) {
				lastPositionChange = Time.time + 4 + Random.Range (-2f, 2);
			}

			// Otherwise a 35% roll picks a new spot every 3 to 6 seconds, or every frame while the
			// player is out of sight. A failed search clears bestFightPosition, so the drone stops
			// where it is.
			if (Time.time > lastRandomChange || (! CanSeePlayer ())) {
				if (Random.Range (0.0f, 100.0f) < 35.0f && GetNewFightPosition ()) {
					lastPositionChange = Time.time + 4 + Random.Range (-2f, 2);
				}
				lastRandomChange = Time.time + Random.Range (3.0f, 6.0f);
			}
		}

		#region Attack
		if(CanSeePlayer())
		{
			#region Rotation
			Quaternion lookRotation = Quaternion.LookRotation (PlayerScript.instance.tr.position + new Vector3(0, 1, 0)- gunPoint1.position);
			// Adds 180 degrees of roll to the aim rotation, then turns the gun at 90 degrees per
			// second.
			lookRotation.eulerAngles = new Vector3 (lookRotation.eulerAngles.x, lookRotation.eulerAngles.y, lookRotation.eulerAngles.z + 180);
			gunPoint1.rotation = Quaternion.RotateTowards(gunPoint1.rotation, lookRotation, 90 * Time.deltaTime);
			#endregion

			#region Routine
			if(Time.time > lastAttack)
			{
				StartCoroutine (AttackRoutine());
				// lastAttack and attackCooldown come from the base class; the random offset of
				// -0.5 to +1.5 seconds varies the rhythm.
				lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
			}
			#endregion
		}
		#endregion
	}

	IEnumerator AttackRoutine()
	{
		if(spawnEffect)
		{
			spawnEffect.Play ();
		}

		if(!isDead)
		{
			// Three projectiles 0.15 seconds apart, each turned up to 3 degrees on every axis; the
			// loop stops early if the drone dies.
			for(int i = 0; i < 3; i++)
			{
				if(isDead){ break; }

				GameObject newB = Instantiate(projectile, spawnPoint.position, spawnPoint.rotation) as GameObject;
				newB.transform.Rotate(Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f), Random.Range(-3.0f, 3.0f));
				Rigidbody r = newB.GetComponent<Rigidbody>();
				// Records this drone as the projectile's owner.
				newB.GetComponent<Projectile>().parent = this;

				if(shootSounds.Length > 0)
				{
					audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);	
				}

				yield return new WaitForSeconds(0.15f);
			}

			yield return new WaitForSeconds (0);
		}
	}

	bool GetNewFightPosition()
	{
		#region Search Best Fight Position
		List<Transform> good_positions = new List<Transform>();

		for(int i = 0; i < fightPositions.Length; i++)
		{
			RaycastHit hit;

			Vector3 startPosition = fightPositions[i].position + new Vector3(0, 1, 0);
			Vector3 endPosition = PlayerScript.instance.tr.position + new Vector3(0, -0.5f, 0);

			// The ray starts one unit above the spot, but its direction runs from the spot itself
			// to half a unit below the player. It must hit a Player-tagged collider first, within
			// maxAttackRange.
			if(Physics.Raycast (startPosition, endPosition - fightPositions[i].position, out hit, maxAttackRange))
			{
				if(hit.collider.gameObject.CompareTag("Player") && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) > 7.0f && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) <= maxAttackRange)
				{
					Vector3 myDir = PlayerScript.instance.tr.position - tr.position;
					Vector3 dirTarg = PlayerScript.instance.tr.position - fightPositions[i].position;

					float angle = Vector3.Angle(myDir, dirTarg);

					// Needs more than 45 degrees between the drone's and the spot's bearings to
					// the player, so a spot in line with the drone's current angle is rejected
					// even when closer.
					if(angle > 45)
					{
						good_positions.Add(fightPositions[i]);
					}
				}
			}
		}

		if(good_positions.Count > 0)
		{
			float nearestDistance = 9999;
			int nearestIndex = -1;

			// Picks the qualifying spot nearest the drone.
			for(int i = 0; i < good_positions.Count; i++)
			{
				float tempDist = Vector3.Distance(good_positions[i].position, tr.position);

				if(tempDist < nearestDistance)
				{
					nearestDistance = tempDist;
					nearestIndex = i;
				}
			}

			if(nearestIndex >= 0)
			{
				bestFightPosition = good_positions[nearestIndex].position;
				return true;
			}
		}

		// When no spot qualifies, the target is cleared and the drone halts.
		bestFightPosition = Vector3.zero;
		return false;
		#endregion
	}

	public override void Damage(float amount)
	{
		base.Damage (amount);

		// Spawns the impact effect at a random point up to half a unit from the centre on each
		// axis.
		Instantiate(metalImpact, tr.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)), Quaternion.identity);
	}

	/// <summary>
	/// Left empty so heavy hits cause no reaction.
	/// </summary>
	public override void HeavyHitReaction(LimbType type)
	{
	}

	public override void OnAggro()
	{
		base.OnAggro ();

		if(AgroSounds.Length > 0 && Random.Range(0.0f, 100.0f) < 60.0f)
		{
			audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);	
		}

		// Delays the first idle line by 5 to 10 seconds.
		lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);
	}

	//Need Because Animation
	public override void HitReaction (LimbType type)
	{
	}

	public override void DecapitateReaction(LimbType type)
	{
		base.DecapitateReaction (type);
	}

	public override void Death()
	{
		// Sets the death state itself without base.Death, and disables this component so Update
		// stops.
		health = 0;

		anim.enabled = false;

		isDead = true;
		enabled = false;

		Instantiate(explosion, tr.position, Quaternion.identity);

		for(int i = 0; i < parts.Length; i++)
		{
			parts[i].SetActive(true);
			// Parts are detached first so they survive the Destroy below; each gets an impulse of
			// 5 from the centre with radius 2.
			parts[i].transform.parent = null;
			parts[i].GetComponent<Rigidbody>().AddExplosionForce(5, tr.position, 2, 0, ForceMode.Impulse);
		}

		// Reports the death to the level manager before removing the drone.
		LevelManagerBase.instance.EnemyDied(this);
		Destroy (gameObject);
	}
}
