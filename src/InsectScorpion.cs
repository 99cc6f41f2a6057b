/*
 * Controls a ground scorpion that chases the player on the navigation mesh, stings at close range
 * and sprays slime from 12 to 40 units away. The NavMeshAgent only plans the path. The transform
 * follows agent.nextPosition in OnAnimatorMove, and UpdateAnimation turns the same offset into the
 * animator's Speed. FightBehaviour repaths, starts an attack and faces the player; the two attack
 * coroutines stop the agent, set isAttacking and moveOnPath, and hand control back when done. The
 * Hit animator state, kept in DamageAnimStates, blocks new attacks, halts the agent and cancels a
 * sting during its windup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class InsectScorpion : BaseEnemy {
	
	public AudioClip[] noCombatSounds;
	public AudioClip[] IdleSounds;
	public AudioClip[] AgroSounds;
	public AudioClip[] AttackSounds;
	public AudioClip[] hurtSounds;
	public AudioClip[] deathSounds;
	
	public AudioSource audioSource;
	
	float lastIdleSounds;
	float lastHurtSound;
	
	public float koef;
	
	public ParticleSystem slimeParticleSystem;
	public Transform SlimeParticle;
	
	public float movementX;
	public float movementZ;
	
	float lastRotAngle;
	bool isAttacking;
	float lastChangePath;
	
	
	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;
	
	public float maxAttackRange = 40;
	
	List<int> DamageAnimStates = new List<int>();
	
	public float rotationSpeed = 240;
	
	bool moveOnPath = true;
	
	public bool canShootSlime = true;
	
	public GameObject rocksExplosion;
	
	float lastSlimShoot;
	public Collider slimeDamageCollider;
	
	public float preAttackTime;
	public float postAttackTime;
	public float weaponActivationTime;
	public float attackRange;
	public Collider damageCollider;
	
	public override void Awake() {
		base.Awake();
		tr = transform;
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		// With updatePosition off, the agent simulates ahead without moving the transform, and
		// OnAnimatorMove copies nextPosition back each frame.
		_agent.updatePosition = false;
		// The body part rigidbodies stay kinematic so physics does not fight the animation.
		for (int i = 0; i < allBodyparts.Length; i++) {
			allBodyparts[i].isKinematic = true;
		}
		
		DamageAnimStates.Add(Animator.StringToHash("Base Layer.Hit"));
		// The first slime shot cannot come sooner than 6.5 to 13.5 seconds after Awake.
		lastSlimShoot = Time.time + 10.0f + Random.Range(-3.5f, 3.5f);
		
	}
	
	public override void Start() {
		base.Start();
		lastRotAngle = tr.rotation.eulerAngles.y;
	}
	
	public override void Update () {
		
		if (!isDead) {
			base.Update();
			// Turns more slowly the faster it runs: 400 degrees per second standing, 200 at 5
			// units per second, and zero at 10.
			_agent.angularSpeed = 400 - _agent.velocity.magnitude * 40;
			UpdateAnimation();
			
			// On an off-mesh link, the Parabola coroutine runs the jump, 2 units high over 0.7
			// seconds. Disabling the component stops Update until EndJump sets it back, while the
			// coroutine keeps running.
			if (_agent.isOnOffMeshLink) {
				anim.SetTrigger("Jump");
				
				StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
				moveOnPath = false;
				enabled = false;
			}
		
			if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50) {
				lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);
				audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
			}
			
		}
		
	}
	
	public override void EndJump() {
		moveOnPath = true;
		enabled = true;
	}
	
	void UpdateAnimation()
     {
		// This is the offset from the transform to where the agent wants to be, projected onto the
		// creature's right and forward axes.
		Vector3 velocity = _agent.nextPosition - transform.position;
		float x = Vector3.Dot(transform.right, velocity);
		float y = Vector3.Dot(transform.forward, velocity);
		 
		Vector2 deltaPosition = new Vector2(x, y);		
	
		// A low-pass blend with a 0.15 second time constant, which takes in about 0.11 of the new
		// offset per frame at 60 frames per second.
		float smooth = Mathf.Min(1.0f, Time.deltaTime/0.15f);
	
		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);
	
		// Skips the division on a near-zero frame time and keeps the previous velocity.
		if (Time.deltaTime > 1e-5f) {
			 this.velocity = smoothDeltaPosition / Time.deltaTime;
		}
	
		bool shouldMove = this.velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;
		anim.SetFloat("Speed",  this.velocity.y);
		
		
		float angle = tr.rotation.eulerAngles.y - lastRotAngle;
		if (Mathf.Abs(angle) < 0.3f) {
			angle = 0;
		} else if (angle > 0){
			angle = 1;
		} else {
			angle = -1;
		}
		lastRotAngle = tr.rotation.eulerAngles.y;
     }
	
	/// <summary>
	/// The transform snaps to the agent each frame, and the animator's own root motion is not
	/// applied.
	/// </summary>
	void OnAnimatorMove () {
      // Update position to agent position
      transform.position = _agent.nextPosition;
      
    }
	
	
	public override void FightBehaviour() {
		base.FightBehaviour();
		
		if (moveOnPath) {
			// Repaths at most every 0.2 seconds instead of every frame.
			if (Time.time > lastChangePath) {
				lastChangePath = Time.time + 0.2f;
				_agent.SetDestination(PlayerScript.instance.tr.position);
			}
		}
			
		
		
		// A melee attack needs all of these: not in the Hit state, the player within 90 degrees of
		// the facing, no attack running, the cooldown over, and the player closer than
		// attackRange. The angle uses the full look rotation, so a height difference counts too.
		if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && 
			Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 90 &&
			!isAttacking && Time.time > lastAttack && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < attackRange) {
			// MAKE ATTACK
			StartCoroutine(AttackRoutine());
			
			// ResetPath clears the chase path, and moveOnPath, cleared by the routine, keeps
			// FightBehaviour from setting a new one until the attack ends.
			_agent.ResetPath();
			
			lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
			if (AttackSounds.Length > 0 && Random.Range(0f, 100f) < 75)
					audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
		}
		
		// plyunut!!!
		if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && 
			Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 90 &&
			!isAttacking && canShootSlime && Time.time > lastSlimShoot && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < 40 && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > 12) {
			// MAKE ATTACK
			StartCoroutine(SlimeShootRoutine());
			
			// The spray can't start in the same call as a sting, because AttackRoutine sets
			// isAttacking before its first yield.
			_agent.ResetPath();
			
			// The next spray comes 9.5 to 11.5 seconds from now, and a finished sting also pushes
			// it to at least 2 seconds after that sting.
			lastSlimShoot = Time.time + 10.0f + Random.Range(-0.5f, 1.5f);
			
			if (AttackSounds.Length > 0 && Random.Range(0f, 100f) < 75)
					audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
		}
		
		// While an attack runs, this turn is skipped; the spray does its own aiming.
		if (!isAttacking) {
			Quaternion lookRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
			lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
			tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);
			
			
		}

	
	
		// Делаем отдельный кейс анимаций, в которых нельзя передвигаться
		int state = anim.GetCurrentAnimatorStateInfo(0).nameHash;
		// While the Hit state plays, the agent speed is zero, so a hit stops the scorpion in
		// place.
		if (DamageAnimStates.Contains(state)) {
			_agent.speed = 0;
		} else {
			_agent.speed = standartSpeed;
		}
	}
	
	public void GroundBlast () {
		StartCoroutine(BlastAnimation());
		
	}
	
	/// <summary>
	/// Emerges from the ground with agent, collider and component off: it starts 1.5 units down,
	/// pitched 60 degrees, and rises at 0.8 units per second, about 1.9 seconds, while turning back
	/// at 45 degrees per second. The coroutine keeps running while the component is disabled.
	/// OnAggro runs before the agent is re-enabled.
	/// </summary>
	IEnumerator BlastAnimation () {
		
		
		
		
		Instantiate(rocksExplosion, tr.position, Quaternion.identity);
		
		_agent.enabled = false;
		GetComponent<Collider>().enabled = false;
		this.enabled = false;
		
		Vector3 originalPos = tr.position;
		tr.position = tr.position + new Vector3(0, -1.5f, 0);
		Quaternion prerot = tr.rotation;
		Quaternion rotation = Quaternion.Euler(new Vector3(-60, tr.eulerAngles.y, 0));
		this.tr.rotation = rotation;
		
		anim.SetFloat("Speed", 2.8f);
		while (Vector3.Distance(tr.position, originalPos) > 0.01f) {		
			tr.position = Vector3.MoveTowards(tr.position, originalPos, 0.8f * Time.deltaTime);
			tr.rotation = Quaternion.RotateTowards(tr.rotation, prerot, 45 * Time.deltaTime);
			// Waiting for the last frame's duration gives roughly one frame per step.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		GetComponent<Collider>().enabled = true;
		this.enabled = true;
		OnAggro();
		_agent.enabled = true;
		
	}

	
	/// <summary>
	/// Aims over 50 short waits, each lasting at least a frame, so about 0.83 seconds at 60 frames
	/// per second, turning at 200 degrees per second.
	/// </summary>
	IEnumerator SlimeShootRoutine() {
		isAttacking = true;
		anim.SetTrigger("Shoot");
		moveOnPath = false;
		_agent.Stop();
		
		for (int i = 0; i < 50; i++) {
			yield return new WaitForSeconds(0.01f);
			
			Quaternion lookRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
			lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
			tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, 200 * Time.deltaTime);
		}
		// A scorpion killed while aiming sprays nothing.
		if (isDead) {
			yield break;
		}
		
		slimeDamageCollider.gameObject.GetComponent<AudioSource>().Play();
		slimeParticleSystem.Play();
		float dist = Vector3.Distance(tr.position, PlayerScript.instance.tr.position);
		ParticleSystem.LimitVelocityOverLifetimeModule lv = slimeParticleSystem.limitVelocityOverLifetime;
		// Spray speed grows with range: with koef 2, a player 20 units away gives a limit of 40.
		// Results are clamped to between 15 and 100.
		lv.limit = Mathf.Clamp(dist*koef, 15, 100);
		
		yield return new WaitForSeconds(1);
		
		// Moves the damage collider to one unit above the player's pivot, then keeps only the
		// local z from that, so it sits on its parent's forward axis at the player's range.
		slimeDamageCollider.transform.position = PlayerScript.instance.tr.position + Vector3.up;
		slimeDamageCollider.transform.localPosition = new Vector3(0, 0, slimeDamageCollider.transform.localPosition.z);
		
		// Killed before the spray lands, it burns no one.
		slimeDamageCollider.enabled = !isDead;
		
		// The slime stays active for 3.5 seconds, after which the fire component's playerisHere
		// flag is cleared along with its sound.
		yield return new WaitForSeconds(3.5f);
		
		slimeDamageCollider.enabled = false;
		slimeDamageCollider.gameObject.GetComponent<HitlerFloorFire>().playerisHere = false;
		slimeDamageCollider.gameObject.GetComponent<AudioSource>().Stop();
		
		moveOnPath = true;
		isAttacking = false;
		// Death disables the agent, so Resume is called only on an enabled agent.
		if (_agent.enabled) {
			_agent.Resume();
		}
		// After a spray, at least 2 seconds pass before the next sting.
		lastAttack = Mathf.Max(lastAttack, Time.time + 2.0f);
	}
	
	
	/// <summary>
	/// Runs the sting in three timed phases, windup, active collider and recovery, set by
	/// preAttackTime, weaponActivationTime and postAttackTime.
	/// </summary>
	IEnumerator AttackRoutine() {
		anim.SetTrigger("Attack");
		moveOnPath = false;
		_agent.Stop();
		isAttacking = true;
		// Ждем, пока достигнет мометна, когда можно наносить удар
		yield return new WaitForSeconds(preAttackTime);
		
		if (!isDead ) {
			// If a hit interrupted the windup, no damage is dealt; the routine still waits out the
			// remaining timings, but leaves the flags and the agent to any attack started since.
			bool broken = DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash);
			if (broken) {
				moveOnPath = true;
				isAttacking = false;
				_agent.Resume();
				yield return new WaitForSeconds(weaponActivationTime);
			} else {
				// Наносим нанесение урона
				damageCollider.enabled = true;
			
				// Ждем до выключения коллайдера
				yield return new WaitForSeconds(weaponActivationTime);
			
				// Death destroys the damage collider's object, and Unity's null check then reads
				// false, so it is skipped here.
				if (damageCollider) {
					damageCollider.enabled = false;
				}
			}
			// Post-Attack
			
			// Ждем окончания анимации
			yield return new WaitForSeconds(postAttackTime);
			
			
			if (!isDead && !broken) {
				moveOnPath = true;
				// Можно продолжать контролировать действия персонажа
				isAttacking = false; // Возобновляем свое действие
				_agent.Resume();
				
				// After a sting, the spray waits at least 2 more seconds.
				lastSlimShoot = Mathf.Max(lastSlimShoot, Time.time + 2.0f);
			}
		}
	}
	
	
	public override void Damage(float amount) {
		base.Damage(amount);
		
	}
	
	public override  void Death() {
		anim.SetBool("Death", true);
		
		// The !isDead check limits the death sound to the first call, and no sound plays when
		// haveHead is false.
		if (!isDead && deathSounds.Length > 0 && haveHead) {
				audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
		}
		
		health = 0;
		
		isDead = true;
		
		StartCoroutine(DeathEffectRB());
		StartCoroutine (Destroy());
		
		// The agent may already be off, for example during BlastAnimation, so Stop is called only
		// on an enabled agent.
		if (_agent.enabled) {
			_agent.Stop();
		}
		_agent.enabled = false;
		
		this.enabled = false;
		LevelManagerBase.instance.EnemyDied(this);
		GetComponent<Collider>().enabled = false;
		
		// Destroying the sting collider's object ends any melee damage, and AttackRoutine checks
		// for this.
		Destroy(damageCollider.gameObject);
	}
	
	public override void OnAggro() {
		base.OnAggro();
		
		if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60)
					audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
	}
	
	public override void HitReaction(LimbType type) {	
		// A hit during the Hit state does not restart it. Hurt sounds play half the time, with a 2
		// second cooldown.
		if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash)) {
			base.HitReaction(type);
			if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50 && Time.time > lastHurtSound) {
						lastHurtSound = Time.time + 2.0f;
						audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
			}
		}
	}
	
	public override void HeavyHitReaction(LimbType type) {	
		// Heavy hits cannot interrupt an attack in progress.
		if (!isAttacking) {
			base.HeavyHitReaction(type);
		}
		
	}

}
