/*
 * Drives a melee enemy on top of BaseEnemy. A NavMeshAgent plans the path while the Animator moves
 * the body, and OnAnimatorMove copies the agent's simulated position onto the transform each
 * frame. Update feeds the animator and handles off-mesh-link jumps and ambient sounds.
 * FightBehaviour retargets the player, picks dodges and attacks, and turns the body. Dodges,
 * attacks and lunges run as coroutines that share the moveOnPath, isAttacking and isDodging flags
 * and stop and resume the agent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeleeSoldierAi : BaseEnemy 
{
	/// <summary>
	/// Each array may be empty: every play site checks Length before picking one clip at random, so
	/// an empty set just stays silent.
	/// </summary>
	public AudioClip[] noCombatSounds;
	public AudioClip[] IdleSounds;
	public AudioClip[] AgroSounds;
	public AudioClip[] AttackSounds;
	public AudioClip[] hurtSounds;
	public AudioClip[] deathSounds;
	public AudioClip[] swingSounds;
	public AudioClip[] dodgeSounds;

	public AudioSource audioSource;

	/// <summary>
	/// Earliest time for the next ambient line; the aggro and non-combat sets share it, so
	/// switching sets does not reset the wait.
	/// </summary>
	float lastIdleSounds;

	float lastHurtSound;

	public float movementX = 0;
	public float movementZ = 0;

	float lastRotAngle;

	float lastDodge;

	bool isDodging;
	bool isAttacking;

	float lastChangePath;

	/// <summary>
	/// Checked in array order each frame, so an earlier entry wins whenever several are ready and
	/// in range.
	/// </summary>
	public MeleeAttack[] meleeAttacks;

	public Transform spear;
	public Transform spear2;

	public TrailRenderer trail;
	public TrailRenderer trail2;

	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;

	public float maxAttackRange = 40;

	/// <summary>
	/// Hashes of the hit-reaction states; index 0 must stay the on-run reaction because
	/// FightBehaviour keys the speed penalty on it.
	/// </summary>
	List<int> DamageAnimStates = new List<int>();

	[System.Serializable]
	public struct MeleeAttack
	{
		public string name;

		public float preAttackTime;
		public float postAttackTime;
		public float weaponActivationTime;

		public float attackRange;
		public float minRange;

		public string animationTrigger;
		public float attackCooldown;

		/// <summary>
		/// Time before which this attack cannot start again; written back into meleeAttacks by
		/// index, since AttackRoutine only receives a copy of the struct.
		/// </summary>
		public float lastAttack;

		/// <summary>
		/// Zero or less means the attack has no lunge.
		/// </summary>
		public float movementRange;
		public float moveExitTime;
		public float moveSpeed;
	}

	public override void Awake()
	{
		base.Awake ();
		tr = transform;

		_agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		// With updatePosition off the agent only simulates its position; OnAnimatorMove applies
		// it, which keeps the body and the agent in step.
		_agent.updatePosition = false;

		for(int i = 0; i < allBodyparts.Length; i++)
		{
			// Body-part rigidbodies start kinematic so physics does not move them while the
			// animator and agent drive the soldier.
			allBodyparts[i].isKinematic = true;
		}
	}

	public override void Start()
	{
		base.Start ();

		DamageAnimStates.Add (Animator.StringToHash ("Base Layer.DamageOnRun"));
		DamageAnimStates.Add (Animator.StringToHash ("Base Layer.DamageLarge"));

		// Seeds the yaw tracked by UpdateAnimation so the first frame does not report a turn.
		lastRotAngle = tr.rotation.eulerAngles.y;
	}

	public float rotationSpeed = 240;

	/// <summary>
	/// Cleared by jumps, dodges and attacks so FightBehaviour sends no new destinations while the
	/// body is moved by hand.
	/// </summary>
	bool moveOnPath = true;

	public override void Update()
	{
		if(!isDead)
		{
			base.Update ();

			UpdateAnimation ();

			#region Jump
			if(_agent.isOnOffMeshLink)
			{
				// No jump while hit-reacting, attacking or dodging; the check repeats next frame.
				// The & with a negation evaluates every operand but gives the same result as &&.
				if(!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) &! isAttacking &! isDodging)
				{
					anim.SetTrigger ("Jump");
					// Disabling the component stops Update until EndJump runs, while the Parabola
					// coroutine keeps going because a disabled MonoBehaviour's coroutines are not
					// halted.
					StartCoroutine(Parabola(_agent, 2f, 0.7f));
					moveOnPath = false;
					enabled = false;
				}
			}
			#endregion

			#region Sounds
			if(aggro)
			{
				// Once the wait has passed there is a 50% chance per frame, so a line plays almost
				// at once; the next wait is then 5 to 10 seconds.
				if(IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0.0f, 100.0f) < 50.0f)
				{
					lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);
					audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);	
				}
			}
			else
			{
				if(noCombatSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0.0f, 100.0f) < 50.0f)
				{
					lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);

					audioSource.PlayOneShot(noCombatSounds[Random.Range(0, noCombatSounds.Length)]);	
				}	
			}
			#endregion
		}
	}
		
	public override void EndJump ()
	{
		moveOnPath = true;
		enabled = true;
	}

	void UpdateAnimation()
	{
		// Gap between where the agent wants to be and where the body is, projected onto the
		// soldier's right and forward axes.
		Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

		float dx = Vector3.Dot(transform.right, worldDeltaPosition);
		float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2(dx, dy);

		// Blend factor for a 0.15-second smoothing time: at 60 frames per second deltaTime is
		// about 0.0167, giving about 0.11 of the new delta per frame.
		float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

		// A near-zero deltaTime, such as a paused frame, keeps the previous velocity instead of
		// dividing by almost nothing.
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;

		// Walking needs more than 0.5 units per second and a target farther than the agent's
		// radius.
		bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

		anim.SetBool("move", shouldMove);
		anim.SetFloat("Direction", velocity.x);
		anim.SetFloat("Speed", velocity.y);

		#region Rotation 
		// Yaw change since last frame (wrapped to -180..180) reduced to -1, 0 or 1 for the turn
		// animation; changes under 0.3 degrees count as standing still.
		float angle = Mathf.Repeat(tr.rotation.eulerAngles.y - lastRotAngle + 180f, 360f) - 180f;

		if(Mathf.Abs(angle) < 0.3f)
		{
			angle = 0;
		}
		else
		{
			if(angle > 0)
			{
				angle = 1;
			}
			else
			{
				angle = -1;
			}
		}

		lastRotAngle = tr.rotation.eulerAngles.y;

		anim.SetFloat("rotation", angle);
		#endregion
	}

	public float dodgeRange = 1.5f;
	public float dodgeTime = 0.96f;
	public float dodgeSpeed = 6.5f;

	public bool canDodge = true;

	void CheckDodge()
	{
		// Dodges never interrupt an attack and wait for lastDodge; PlayerLookingOnYou is a
		// base-class check.
		if(PlayerLookingOnYou() && !isAttacking && Time.time > lastDodge)
		{
			int DodgeWay = Random.Range(0, 2);

			// Crossing the direction to the player with up gives a horizontal sideways axis.
			// DodgeWay 1 steps dodgeRange along it and triggers DodgeLeft; 0 steps the opposite
			// way and triggers DodgeRight.
			Vector3 DeltaPos = Vector3.Cross (PlayerScript.instance.tr.position - tr.position, Vector3.up);
			Vector3 where = tr.position + DeltaPos.normalized * (DodgeWay == 1 ? dodgeRange : -dodgeRange);

			#region Check
			UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();
			_agent.CalculatePath(where, path);

			// Only a complete navmesh path to the side point starts a dodge; otherwise nothing
			// changes and no cooldown is set, so the check repeats next frame.
			if(path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
			{
				StartCoroutine (DodgeDur (where));

				_agent.Stop ();
				moveOnPath = false;

				if(DodgeWay == 0)
				{
					anim.SetTrigger ("DodgeRight");
				}
				else
				{
					anim.SetTrigger ("DodgeLeft");
				}

				lastDodge = Time.time + Random.Range(6.0f, 12.0f);

				if(dodgeSounds.Length > 0 && Random.Range(0.0f, 100.0f) < 75.0f)
				{
					audioSource.PlayOneShot(dodgeSounds[Random.Range(0, dodgeSounds.Length)]);	
				}
			}
			#endregion
		}
	}

	IEnumerator DodgeDur(Vector3 where)
	{
		isDodging = true;

		// Zero angular speed keeps the agent from turning the body while it slides sideways.
		_agent.angularSpeed = 0;
		_agent.Stop ();

		float timeExit = Time.time + dodgeTime;

		// Ends on arrival within 0.3 units or after dodgeTime. With the defaults, 1.5 units at 6.5
		// per second take about 0.23 seconds, well inside 0.96.
		while(Vector3.Distance(tr.position, where) > 0.3f)
		{
			yield return new WaitForEndOfFrame ();

			#region Move
			if(!isDead && !paralyzed && !isSubdued)
			{
				// Paralysis or subdual only freezes the step; the timeout still runs.
				_agent.Move (Vector3.MoveTowards(tr.position, where, dodgeSpeed * Time.deltaTime) - tr.position);
			}
			#endregion

			if(Time.time > timeExit) { break; }
		}

		// Recovery is skipped when dead or paralyzed at the end, leaving isDodging and the stopped
		// agent as they are.
		if(!isDead && !paralyzed)
		{
			moveOnPath = true;

			isDodging = false;

			_agent.angularSpeed = rotationSpeed;
			_agent.Resume ();
		}
	}

	#region Animations
	void OnAnimatorMove()
	{
		// Applies the agent's simulated position in place of the animation's root motion.
		transform.position = _agent.nextPosition;
	}
	#endregion
		
	public override void FightBehaviour()
	{
		base.FightBehaviour();

		#region Dodge
		if(canDodge)
		{
			CheckDodge();
		}
		#endregion

		#region Location On Path
		if(moveOnPath)
		{
			#region DestinationChange
			if(Time.time > lastChangePath)
			{
				// Limits path requests to one every 0.2 seconds.
				lastChangePath = Time.time + 0.2f;
				_agent.SetDestination(PlayerScript.instance.tr.position);
			}
			#endregion
		}
		#endregion

		#region Attack
		if(!isDodging)
		{
			// Attacks start only outside hit reactions, with no attack running, and with the
			// player within 30 degrees of the facing.
			if(!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && Quaternion.Angle (tr.rotation, Quaternion.LookRotation (PlayerScript.instance.tr.position - tr.position)) < 30 && !isAttacking)
			{
				for(int i = 0; i < meleeAttacks.Length; i++)
				{
					// Needs minRange <= distance < attackRange and an expired cooldown; the break
					// lets at most one attack start per frame.
					if(Time.time > meleeAttacks[i].lastAttack && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < meleeAttacks[i].attackRange && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) >= meleeAttacks[i].minRange)
					{
						StartCoroutine (AttackRoutine(meleeAttacks[i]));

						_agent.ResetPath ();

						// Random offset of -0.5 to +1.5 seconds: a cooldown of 3 gives 2.5 to 4.5
						// seconds.
						meleeAttacks[i].lastAttack = Time.time + meleeAttacks[i].attackCooldown + Random.Range(-0.5f, 1.5f);

						if(AttackSounds.Length > 0 && Random.Range(0.0f, 100.0f) < 75.0f)
						{
							audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);	
						}

						break;
					}
				}
			}
		}
		#endregion

		#region Rotation
		if(!isDodging)
		{
			if(!isAttacking)
			{
				Quaternion lookRotation = Quaternion.LookRotation (PlayerScript.instance.tr.position - tr.position);
				lookRotation.eulerAngles = new Vector3 (0, lookRotation.eulerAngles.y, 0);
				tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);
			}
			else
			{
				Quaternion lookRotation = Quaternion.LookRotation (PlayerScript.instance.tr.position - tr.position);
				lookRotation.eulerAngles = new Vector3 (0, lookRotation.eulerAngles.y, 0);
				// During an attack the turn rate is fixed at 120 degrees per second instead of
				// rotationSpeed, so a swing tracks the player more slowly.
				tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, 120 * Time.deltaTime);
			}

			#region ChangeSpeed
			int currentState = anim.GetCurrentAnimatorStateInfo(0).nameHash;

			// The on-run hit keeps 80% of standartSpeed, the other hit state stops the agent, and
			// any other state restores full speed.
			if(DamageAnimStates.Contains(currentState))
			{
				if(currentState == DamageAnimStates[0])
				{
					_agent.speed = standartSpeed * 0.8f;
				}
				else
				{
					_agent.speed = 0;
				}
			}
			else
			{
				_agent.speed = standartSpeed;
			}
			#endregion
		}
		#endregion
	}

	IEnumerator AttackRoutine(MeleeAttack attack)
	{
		// Runs the wind-up (preAttackTime), then the active window with weapon colliders on
		// (weaponActivationTime), then recovery (postAttackTime).
		anim.SetTrigger(attack.animationTrigger);

		moveOnPath = false;
		_agent.Stop ();

		isAttacking = true;

		if(attack.movementRange > 0)
		{
			// The lunge runs alongside this routine and restores the agent on its own timer.
			StartCoroutine(AttackMovement (attack.movementRange, attack.moveExitTime, attack.moveSpeed));
		}

		yield return new WaitForSeconds (attack.preAttackTime);

		#region TrailsEnable
		if(trail)
		{
			trail.enabled = true;
		}

		if(trail2)
		{
			trail2.enabled = true;
		}
		#endregion

		if(swingSounds.Length > 0) 
		{
			audioSource.PlayOneShot(swingSounds[Random.Range(0, swingSounds.Length)]);
		}

		if(!isDead)
		{
			// If a hit reaction interrupted the wind-up, the weapon never activates and movement
			// resumes at once; the flags and the agent are then left to any attack started since.
			bool broken = DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash);
			if(broken)
			{
				moveOnPath = true;
				isAttacking = false;

				_agent.Resume ();

				yield return new WaitForSeconds (attack.weaponActivationTime);
			}
			else
			{
				#region ColliderEnable
				if(spear)
				{
					spear.GetComponent<Collider>().enabled = true;
				}

				if(spear2)
				{
					spear2.GetComponent<Collider>().enabled = true;
				}
				#endregion

				yield return new WaitForSeconds (attack.weaponActivationTime);

				#region ColliderDisable
				if(spear)
				{
					spear.GetComponent<Collider>().enabled = false;
				}

				if(spear2)
				{
					spear2.GetComponent<Collider>().enabled = false;
				}
				#endregion
			}

			#region TrialsDisable
			if(trail)
			{
				trail.enabled = false;
			}

			if(trail2)
			{
				trail2.enabled = false;
			}
			#endregion

			yield return new WaitForSeconds (attack.postAttackTime);

			// A broken attack has already released the flags, so only a completed one does it
			// here.
			if(!isDead && !broken)
			{
				moveOnPath = true;

				isAttacking = false;

				_agent.Resume ();

				// Every attack with a different name is pushed back 0.3 to 1 second, spacing out
				// consecutive attacks; entries sharing this name are not delayed.
				for(int i = 0; i < meleeAttacks.Length; i++)
				{
					if (meleeAttacks[i].name != attack.name)
					{
						meleeAttacks[i].lastAttack += Random.Range(0.3f, 1.0f);
					}
				}
			}
		}
	}

	IEnumerator AttackMovement(float range, float exitTime, float speed)
	{
		// Aims at where the player will be in 0.3 seconds at current velocity, then targets a
		// point range units along that direction from the soldier.
		Vector3 perp = PlayerScript.instance.tr.position - tr.position + PlayerScript.instance.m_Player.Velocity.Get() * 0.3f;
		Vector3 Delta = tr.position + perp.normalized * range;

		_agent.angularSpeed = 0;
		_agent.Stop ();

		float timeExit = Time.time + exitTime;

		while(Vector3.Distance(tr.position, Delta) > 0.1f)
		{
			yield return new WaitForEndOfFrame ();

			#region Move
			if(!isDead && !paralyzed && !isSubdued)
			{
				_agent.Move (Vector3.MoveTowards(tr.position, Delta, speed * Time.deltaTime) - tr.position);
			}
			#endregion

			if(Time.time > timeExit) { break; }
		}

		// Waits out the rest of exitTime, so the lunge lasts about exitTime whether or not it
		// arrives early.
		while(Time.time < timeExit)
		{
			yield return new WaitForEndOfFrame ();
		}

		if(!isDead && !paralyzed)
		{
			moveOnPath = true;

			isDodging = false;

			_agent.angularSpeed = rotationSpeed;
			_agent.Resume ();
		}
	}

	#region DamageAndDeath
	public override void Damage(float amount)
	{
		base.Damage (amount);
	}

	public override void Death()
	{
		if(!isDead)
		{
			#region  Spear Stuff
			// A spear with a MeshRenderer is detached and turned into a physics object with a
			// DestroyAfter timeD of 30; one without a renderer is destroyed at once.
			if(spear)
			{
				MeshRenderer mr = spear.GetComponent<MeshRenderer> ();

				if(mr)
				{
					Rigidbody rb = spear.GetComponent<Rigidbody>();
					spear.transform.parent = null;
					rb.useGravity = true;
					rb.isKinematic = false;
					spear.GetComponent<Collider>().isTrigger = false;
					spear.GetComponent<Collider>().enabled = true;

					DestroyAfter da = spear.gameObject.AddComponent<DestroyAfter>();
					da.timeD = 30;
				}
				else
				{
					Destroy(spear.gameObject);
				}
			}

			// The second weapon is always detached this way and needs a Rigidbody.
			if(spear2)
			{
				Rigidbody rb = spear2.GetComponent<Rigidbody>();
				spear2.transform.parent = null;
				rb.useGravity = true;
				rb.isKinematic = false;
				spear2.GetComponent<Collider>().isTrigger = false;
				spear2.GetComponent<Collider>().enabled = true;

				DestroyAfter da = spear2.gameObject.AddComponent<DestroyAfter>();
				da.timeD = 30;
			}
			#endregion

			// No death sound when haveHead is false.
			if(deathSounds.Length > 0 && haveHead)
			{
				audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);	
			}
		}

		base.Death ();
	}
	#endregion

	public override void OnAggro()
	{
		base.OnAggro ();

		for(int i = 0; i < meleeAttacks.Length; i++)
		{
			// Every attack waits 1 to 1.5 seconds after aggro, and the first dodge waits 2.5 to 5.
			meleeAttacks[i].lastAttack = Time.time + Random.Range(1.0f, 1.5f);
		}

		lastDodge = Time.time + Random.Range(2.5f, 5);

		if(AgroSounds.Length > 0 && Random.Range(0.0f, 100.0f) < 60.0f)
		{
			audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);	
		}
	}

	//Need Because Animation
	public override void HitReaction (LimbType type)
	{
		// Hits are ignored while dead or dodging, and a reaction never restarts one already
		// playing. Hurt sounds have a 50% chance and come at least 2 seconds apart.
		if(!isDead && !isDodging)
		{
			if(!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
			{
				base.HitReaction (type);

				if(hurtSounds.Length > 0 && Random.Range(0.0f, 100.0f) < 50.0f && Time.time > lastHurtSound)
				{
					lastHurtSound = Time.time + 2.0f;
					audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);	
				}	
			}
		}
	}
}
