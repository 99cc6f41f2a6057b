/*
 * Melee enemy built on BaseEnemy that chases the player with a NavMeshAgent whose position updates
 * are off; OnAnimatorMove places the transform on the agent's nextPosition. FightBehaviour repaths
 * toward the player every 0.2 s and turns to face them. It starts the first meleeAttacks entry
 * whose cooldown has passed and whose range band holds the player, provided the enemy faces within
 * 60 degrees and is not in a damage animation. AttackRoutine stops the agent, opens the attack's
 * damageCollider for its window and resumes movement, while AttackMovement may lunge meanwhile. On
 * off-mesh links the component disables itself and the Parabola coroutine runs until EndJump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Teethy : BaseEnemy 
{
    [System.Serializable]
    public struct MeleeAttackTeethy
    {
        public string name;
        
        public float preAttackTime;
        
        public float postAttackTime;
        
        public float weaponActivationTime;
        
        public float attackRange;
        
        /// <summary>
        /// An attack is picked only when the distance is at least minRange and below attackRange.
        /// </summary>
        public float minRange;
        
        public string animationTrigger;
        
        public float attackCooldown;
        
        /// <summary>
        /// A future Time.time before which this attack cannot start.
        /// </summary>
        public float lastAttack;

        /// <summary>
        /// Lunge distance; 0 or less skips AttackMovement.
        /// </summary>
        public float movementRange;

        /// <summary>
        /// Seconds the lunge phase lasts, even if the target point is reached sooner.
        /// </summary>
        public float moveExitTime;
        
        public Collider damageCollider;
    }

    public AudioClip[] noCombatSounds;
    
    public AudioClip[] IdleSounds;
    
    public AudioClip[] AgroSounds;
    
    public AudioClip[] AttackSounds;
    
    public AudioClip[] hurtSounds;
    
    public AudioClip[] deathSounds;
    
    public AudioSource audioSource;

    /// <summary>
    /// Time.time before which no idle sound plays.
    /// </summary>
    private float lastIdleSounds;
    
    private float lastHurtSound;
    
    public float movementX;
    
    public float movementZ;
    
    private float lastRotAngle;

    /// <summary>
    /// Smoothed local delta (x right, y forward) between the agent's position and the transform.
    /// </summary>
    private Vector2 smoothDeltaPosition = Vector2.zero;

	private Vector2 velocity = Vector2.zero;

    public float maxAttackRange = 40.0f;

    private bool isAttacking;
    
    private List<int> DamageAnimStates = new List<int>();

    public float rotationSpeed = 240f;

    private float lastChangePath;

    public MeleeAttackTeethy[] meleeAttacks;

    /// <summary>
    /// False during attacks and jumps, which stops FightBehaviour from setting new destinations.
    /// </summary>
    private bool moveOnPath = true;

    public NaziRider rider;

	// Use this for initialization
    public override void Awake()
    {
        base.Awake();

        tr = transform;
        
        _agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        
        anim = GetComponentInChildren<Animator>();

        // The running hit reaction comes first: FightBehaviour only slows the agent in it.
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.DamageOnRun"));
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.DamageLarge"));

        // With position updates off, OnAnimatorMove moves the transform instead.
        _agent.updatePosition = false;
        
        // Body parts start kinematic while the enemy is alive.
        for (int i = 0; i < allBodyparts.Length; i++)
		{
            allBodyparts[i].isKinematic = true;
		}
    }
    
    public override void Start() {

        base.Start();

        lastRotAngle = tr.rotation.eulerAngles.y;
    }

    public override void Update()
    {
        if (!isDead)
        {
            base.Update();

            // Turning slows with speed: at 5 units/s the agent gets 400 - 200 = 200 degrees per
            // second.
            _agent.angularSpeed = 400 - _agent.velocity.magnitude * 40;

            UpdateAnimation();

            if (_agent.isOnOffMeshLink)
            {
                anim.SetTrigger("Jump");
                // Disabling the component stops Update, and so further jump triggers, until
                // EndJump restores it.
                StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
                moveOnPath = false;
                enabled = false;
            }

            if (aggro)
            {
                if (IdleSounds.Length > 0)
                {
                    if (Time.time > lastIdleSounds)
                    {
                        // On a passed roll (50%) a random idle clip plays and the next one is
                        // pushed 5 to 10 s out; a failed roll tries again next frame.
                        if (Random.Range(0f, 100f) < 50f)
                        {
                            lastIdleSounds = Time.time + Random.Range(5f, 10f);
                            audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
                        }
                    }
                }
            }
        }
    }

	public override void EndJump ()
	{
        moveOnPath = true;
        enabled = true;
	}

	/// <summary>
	/// Projects the agent's pending move onto the local right and forward axes, smooths it and
	/// feeds the forward speed to the Animator's Speed parameter.
	/// </summary>
	private void UpdateAnimation()
	{
		Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

		float dx = Vector3.Dot(transform.right, worldDeltaPosition);

		float dy = Vector3.Dot(transform.forward, worldDeltaPosition);

		Vector2 deltaPosition = new Vector2(dx, dy);

		// With a 0.15 s time constant, at 60 fps smooth is about 0.0167 / 0.15 ≈ 0.11, so each
		// frame moves about 11% toward the new delta.
		float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);

		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

		// Skips the division when time is paused (deltaTime near 0) and keeps the previous
		// velocity.
		if (Time.deltaTime > 0.00001f)
			velocity = smoothDeltaPosition / Time.deltaTime;

		bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

		anim.SetFloat("Speed", velocity.y);
        
        float curRotAngle = tr.rotation.eulerAngles.y - lastRotAngle;

        if (Mathf.Abs(curRotAngle) < 0.3f)
        {
            curRotAngle = 0;
        }
        else if (curRotAngle > 0)
        {
            curRotAngle = 1;
        }
        else
        {
            curRotAngle = -1;
        }

        lastRotAngle = tr.rotation.eulerAngles.y;
    }

	/// <summary>
	/// Moves the transform to the agent's simulated position, which Awake stopped the agent from
	/// applying itself.
	/// </summary>
	private void OnAnimatorMove ()
	{
		transform.position = _agent.nextPosition;
	}

	public override void FightBehaviour()
	{
	    base.FightBehaviour();

        if (moveOnPath)
        {
            // Repaths at most every 0.2 s.
            if (Time.time > lastChangePath)
            {
                lastChangePath = Time.time + 0.2f;
                _agent.SetDestination(PlayerScript.instance.tr.position);
            }
        }

        // No new attack starts during a hit reaction.
        if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
        {
            if (Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 60f)
            {
                if (!isAttacking)
                {
                    // The first eligible entry in array order wins, so earlier entries take
                    // priority.
                    for (int i = 0; i < meleeAttacks.Length; i++)
                    {
                        if (Time.time > meleeAttacks[i].lastAttack &&
                            Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < meleeAttacks[i].attackRange &&
                            Vector3.Distance(tr.position, PlayerScript.instance.tr.position) >= meleeAttacks[i].minRange)
                        {
                            StartCoroutine(AttackRoutine(meleeAttacks[i]));
                            _agent.ResetPath();
                            // Cooldown plus -0.5 to +1.5 s of jitter; for example, a cooldown of 2
                            // puts the next start 1.5 to 3.5 s later.
                            meleeAttacks[i].lastAttack = Time.time + meleeAttacks[i].attackCooldown +
                                                          Random.Range(-0.5f, 1.5f);

                            if (AttackSounds.Length > 0 && Random.Range(0f, 100f) < 75f)
                            {
                                audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Turning is around y only; while attacking it is capped at 120 degrees per second instead
        // of rotationSpeed.
        if (!isAttacking)
        {
            Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
            tr.rotation = Quaternion.RotateTowards(tr.rotation, rot, rotationSpeed * Time.deltaTime);
        }
        else
        {
            Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
            tr.rotation = Quaternion.RotateTowards(tr.rotation, rot, 120f * Time.deltaTime);
        }
        
        int currentState = anim.GetCurrentAnimatorStateInfo(0).nameHash;
        if (DamageAnimStates.Contains(currentState))
        {
            // DamageOnRun keeps 80% of standartSpeed; DamageLarge halts the agent.
            if (currentState == DamageAnimStates[0])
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
    }

    /// <summary>
    /// Runs one attack: the trigger, a stop, the preAttackTime wind-up, then either the damage
    /// window or, if a hit reaction has begun, an early return to movement, and finally
    /// postAttackTime of recovery.
    /// </summary>
    IEnumerator AttackRoutine(MeleeAttackTeethy attack)
    {
        anim.SetTrigger(attack.animationTrigger);

        moveOnPath = false;

        _agent.Stop();

        isAttacking = true;

        if (attack.movementRange > 0)
        {
            StartCoroutine(AttackMovement(attack.movementRange, attack.moveExitTime));
        }

        yield return new WaitForSeconds(attack.preAttackTime);
        if (!isDead)
        {
            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();
                yield return new WaitForSeconds(attack.weaponActivationTime);
            }
            else
            {
                attack.damageCollider.enabled = true;
                yield return new WaitForSeconds(attack.weaponActivationTime);
                attack.damageCollider.enabled = false;
            }

            yield return new WaitForSeconds(attack.postAttackTime);

            if (!isDead)
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();

                // The other attacks get 0.3 to 1 s added to their cooldowns. Entries are matched
                // by name, so any entry sharing this name is left out.
                for (int i = 0; i < meleeAttacks.Length; i++)
                {
                    if (meleeAttacks[i].name != attack.name)
                    {
                        meleeAttacks[i].lastAttack += Random.Range(0.3f, 1.0f);
                    }
                }
            }
		}
    }

    /// <summary>
    /// Lunges range units toward where the player will be in 0.3 s (position plus velocity × 0.3),
    /// at 8 units per second.
    /// </summary>
    IEnumerator AttackMovement(float range, float exitTime)
    {
        Vector3 perp = PlayerScript.instance.tr.position - tr.position + PlayerScript.instance.m_Player.Velocity.Get() * 0.3f;

        Vector3 Delta = tr.position + perp.normalized * range;

        _agent.angularSpeed = 0;
        _agent.Stop();

        float timeExit = Time.time + exitTime;

        // Stepping stops within 0.1 of the target or at timeExit. Paralysis or subdual pauses the
        // steps but not the clock.
        while (Vector3.Distance(tr.position, Delta) > 0.1f)
        {
            yield return new WaitForEndOfFrame();
            if (!isDead && !paralyzed && !isSubdued)
            {
                _agent.Move(Vector3.MoveTowards(tr.position, Delta, 8 * Time.deltaTime) - tr.position);
            }

            if (Time.time > timeExit)
            {
                break;
            }
        }

        // Waits out the rest of exitTime, so movement never resumes before it.
        while (Time.time < timeExit)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!isDead && !paralyzed)
        {
            moveOnPath = true;
            _agent.angularSpeed = rotationSpeed;
            _agent.Resume();
        }
    }

    public override void Damage(float amount)
    {
        base.Damage(amount);
    }

    public override void Death()
    {
        if (!isDead)
        {
            // The death sound plays only on the first call and only while the head is attached.
            if (deathSounds.Length > 0 && haveHead)
            {
                audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
            }
        }

        base.Death();

        // Needs at least one meleeAttacks entry.
        Destroy(meleeAttacks[0].damageCollider.gameObject);

        // A mounted rider dies together with its mount.
        if (rider)
        {
            if (!rider.isDead)
            {
                rider.Death();
            }
        }
    }

    public override void OnAggro()
    {
        base.OnAggro();
        
        // Delaying the first attack
        for (int i = 0; i < meleeAttacks.Length; i++)
        {
            // Each attack gets its own 1 to 1.5 s delay, so they do not all unlock at once.
            meleeAttacks[i].lastAttack = Time.time + Random.Range(1.0f, 1.5f);
        }
        
        if (AgroSounds.Length > 0)
        {
            // 60% chance of an aggro sound.
            if (Random.Range(0f, 100f) < 60f)
            {
                audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
            }
        }
    }

    /// <summary>
    /// Ignored while a damage animation is already playing, so hits do not restart it. A hurt sound
    /// has a 50% chance and a 2 s minimum gap.
    /// </summary>
    public override void HitReaction(LimbType type)
    {
        if (!isDead)
        {
            if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                base.HitReaction(type);

                if (hurtSounds.Length > 0)
                {
                    if (Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
                    {
                        lastHurtSound = Time.time + 2f;
                        audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Empty: decapitation triggers no reaction here.
	/// </summary>
	public override void DecapitateReaction(LimbType type)
	{
	}

    /// <summary>
    /// Replaces the base leg-decapitation routine with one that ends after a zero-second wait.
    /// </summary>
    public override IEnumerator LegDecapitation()
	{
		yield return new WaitForSeconds(0);
	}
}
