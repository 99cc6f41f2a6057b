/*
 * A shielded ranged enemy that blocks while the player aims at it and fires single projectiles
 * between blocks. Its NavMeshAgent only simulates; OnAnimatorMove copies the agent's next position
 * into the transform, and UpdateAnimation derives animator values from that same gap.
 * FightBehaviour runs its steps in order: turn toward the player unless blocking, update the block
 * while the shield holds, chase or stop, maybe start AttackRoutine, then set agent speed. These
 * steps share isBlocking, isAttacking and lastBlockChange, and ShieldBroke ends blocking for good.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using System.Collections.Generic;

public class ShielderSoldierAi : BaseEnemy
{
    public AudioClip[] noCombatSounds;
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] shootSounds;
    private float lastIdleSounds;
    private float lastHurtSound;
    public float movementX;
    public float movementZ;
    Vector2 smoothDeltaPosition = Vector2.zero;
    Vector2 velocity = Vector2.zero;
    public AudioSource audioSource;
    private float lastDodge;
    private float lastRotAngle;
    bool isAttacking;
    public ParticleSystem spawnEffect;
    /// <summary>
    /// Holds the hash of "Base Layer.DamageOnRun"; in that state the agent stops, and attacks
    /// neither start nor fire.
    /// </summary>
    List<int> DamageAnimStates = new List<int>();
    public float maxAttackRange = 40;
    /// <summary>
    /// Time before which the block state may not change again and no attack may start; each block
    /// change sets it 1.5 s ahead.
    /// </summary>
    float lastBlockChange;
    float lastChangePath = 0;
    public float rotationSpeed = 240f;
    public float preAnim;
    public float postAnim;
    public GameObject projectile;
    public Transform spawnPoint;

    private bool isBlocking = false;
    public float forceKoef;
    public GameObject shieldGo;
    private bool HaveBlock = true;

    private bool moveOnPath = true;

    public float attackRange = 2.5f;
    public override void Awake()
    {
        base.Awake();
        for (int i = 0; i < allBodyparts.Length; i++)
        {
            allBodyparts[i].isKinematic = true;
        }
    }
    public override void Start()
    {
        tr = transform;
        _agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        _agent.updatePosition = false;

        base.Start();
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.DamageOnRun"));
    }

    public override void Update()
    {
        if (!isDead)
        {
         
            base.Update();

            UpdateAnimation();
            // Off-mesh links are crossed by the same jump as the melee shielder: the component
            // disables itself until EndJump.
            if (_agent.isOnOffMeshLink)
            {

                if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
                {
               
                    anim.SetTrigger("Jump");
                    StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
                    moveOnPath = false;
                    enabled = false;
                }
            }

            // Aggro picks IdleSounds, otherwise noCombatSounds. Both share lastIdleSounds, and the
            // 50% roll is retaken every frame, so a clip plays shortly after each 5–10 s gap.
            if (aggro)
            {
                if (IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f)
                {
                    lastIdleSounds = Time.time + Random.Range(5f, 10f);
                    audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
                }
            }
            else if (noCombatSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f)
            {
                lastIdleSounds = Time.time + Random.Range(5f, 10f);
                audioSource.PlayOneShot(noCombatSounds[Random.Range(0, noCombatSounds.Length)]);
            }
        }
    }

    public override void EndJump()
    {
        moveOnPath = true;
        enabled = true;
    }
    private void UpdateAnimation()
    {
        // The gap between the agent's simulated position and the transform is this frame's motion.
        Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

        // Map 'worldDeltaPosition' to local space
        float dx = Vector3.Dot(transform.right, worldDeltaPosition);
        float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
        Vector2 deltaPosition = new Vector2(dx, dy);

        // Low-pass filter the deltaMove
        float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
        // The filter factor is deltaTime/0.15 capped at 1: about 0.11 at 60 fps, so the smoothed
        // delta moves 11% of the way to the new one each frame.
        smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

        // Update velocity if time advances
        if (Time.deltaTime > 1e-5f)
            velocity = smoothDeltaPosition / Time.deltaTime;

        // Walking shows only above 0.5 units/s of smoothed velocity, and while the destination is
        // farther away than the agent's radius.
        bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

        // Update animation parameters
        anim.SetBool("move", shouldMove);
        // Direction gets the sideways component and Speed the forward component of velocity in
        // local space.
        anim.SetFloat("Direction", velocity.x);
        anim.SetFloat("Speed", velocity.y);
       
    }

    private void UpdateRotation()
    {
        Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
        rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
        // Turning is capped at rotationSpeed degrees per second, which is 4 degrees per frame at
        // 240 and 60 fps.
        tr.rotation = Quaternion.RotateTowards(tr.rotation, rot, rotationSpeed * Time.deltaTime);
        // Only the sign of the yaw change (wrapped to -180..180) reaches the animator, with a 0.3
        // degree dead zone.
        float turn = Mathf.Repeat(tr.rotation.eulerAngles.y - lastRotAngle + 180f, 360f) - 180f;
        // For example, a yaw going from 350 to 10 gives Repeat(10 - 350 + 180, 360) - 180 = 20, so
        // turn is 1 rather than a large negative step.
        if (Mathf.Abs(turn) < 0.3f)
        {
            turn = 0;
        }
        else if (turn > 0)
        {
            turn = 1;
        }
        else
        {
            turn = -1;
        }
        // Stored after the comparison, so the next frame measures one frame of turning.
        lastRotAngle = tr.rotation.eulerAngles.y;

        anim.SetFloat("rotation", turn);
    }

    private void BlockControl()
    {
        // A block starts when the player aims within 15 degrees, no shot is running, no block is
        // held and the 1.5 s lock has passed. It snaps the enemy to face the player and stops the
        // agent.
        if (PlayerLookingOnYouPrecise() && !isAttacking && !isBlocking && lastBlockChange < Time.time)
        {

            Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
            tr.rotation = rot;
            isBlocking = true;
            anim.SetBool("blocking", true);
            lastBlockChange = Time.time + 1.5f;
            _agent.Stop();
        }

        // && binds tighter than ||, so this reads as (looked away, blocking and lock passed) or no
        // shield. Ending a block pushes the next attack at least 1 s out and restarts the 1.5 s
        // lock, which also bars attacks through FightBehaviour's lastBlockChange test.
        if (!PlayerLookingOnYouPrecise() && isBlocking && lastBlockChange < Time.time || !HaveBlock)
        {
            isBlocking = false;
            anim.SetBool("blocking", false);
            lastBlockChange = Time.time + 1.5f;
            lastAttack = Mathf.Max(lastAttack, Time.time + 1f);
        }
    }

    public bool PlayerLookingOnYouPrecise()
    {
        Vector3 direction = tr.position - PlayerScript.instance.tr.position;
        float angle = Vector3.Angle(PlayerScript.instance.cameraTr.forward, direction);

        if (angle < 15)
        {
            return true;
        }

        return false;
    }

    void OnAnimatorMove()
    {
        transform.position = _agent.nextPosition;
    }

    public override void FightBehaviour()
    {
        base.FightBehaviour();

        if (!isBlocking)
        {
            UpdateRotation();
        }

        if (HaveBlock)
        {
            BlockControl();
        }
        // Chases when the player is out of sight or more than 8 units away, otherwise holds
        // position; there is no chasing while shooting or blocking.
        if ((!CanSeePlayer() || Vector3.Distance(PlayerScript.instance.tr.position,tr.position) > 8f) && !isAttacking && !isBlocking)
        {
            _agent.SetDestination(PlayerScript.instance.tr.position);
            _agent.Resume();
        }
        else
        {
            _agent.Stop();
        }

        // Firing needs sight of the player, no hit state, no running shot, the cooldown passed and
        // the block lock passed. isBlocking is not part of the test, so a held block allows a shot
        // once the lock has passed.
        if (CanSeePlayer() && !DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && !isAttacking && Time.time > lastAttack && Time.time > lastBlockChange)
        {
            Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
            tr.rotation = rot;
            StartCoroutine(AttackRoutine());
            // The next shot waits attackCooldown plus -0.5 to 1.5 s from launch, and AttackRoutine
            // adds 0.3 to 1 s more when it finishes.
            lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);

            if (AttackSounds.Length > 0 && Random.Range(0f, 100f) < 75f)
            {
                audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
            }
        }
        if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
        {
            _agent.speed = 0;
        }
        else
        {
            _agent.speed = standartSpeed;
        }
    }



    /// <summary>
    /// One shot: stops the agent, plays the optional spawn effect and waits preAnim. It then fires
    /// unless in a hit state, waits postAnim and frees movement. Resume is called only while the
    /// agent component is enabled.
    /// </summary>
    IEnumerator AttackRoutine()
    {
        anim.SetTrigger("Attack");
        moveOnPath = false;
        _agent.Stop();
        isAttacking = true;

        if (spawnEffect)
        {
            spawnEffect.Play();
        }

        yield return new WaitForSeconds(preAnim);
        if (!isDead)
        {
            // In the hit state when the shot is due, no projectile spawns and movement is freed at
            // once, though postAnim is still waited.
            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                moveOnPath = true;
                isAttacking = false;
                if (_agent.enabled)
                {
                    _agent.Resume();
                }
            }
            else
            {
                GameObject newB = Instantiate(projectile, spawnPoint.position, spawnPoint.rotation);
                // The aim point is 1 unit above the player's root, with no spread.
                newB.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1, 0));
                Rigidbody r = newB.GetComponent<Rigidbody>();

                newB.GetComponent<Projectile>().parent = this;
                // Gravity projectiles get an upward impulse of distance times forceKoef; with
                // forceKoef left at 0 no lift is added.
                if (r && r.useGravity)
                {
                    float force = Vector3.Distance(PlayerScript.instance.tr.position, spawnPoint.position) * forceKoef;
                    r.AddForce(Vector3.up * force, ForceMode.Impulse);
                }
            }
            yield return new WaitForSeconds(postAnim);
            if (!isDead)
            {
                moveOnPath = true;
                isAttacking = false;
                if (_agent.enabled)
                {
                    _agent.Resume();
                }
                // Added to the cooldown set at launch, delaying the next shot a further 0.3–1 s.
                lastAttack += Random.Range(0.3f, 1f);
            }
          
        }
    }

    public override void Damage(float amount)
    {
        base.Damage(amount);
    }

    /// <summary>
    /// Passes the LimbType as its integer value in hitType alongside the isHit trigger. Hurt clips
    /// have a 50% chance and play at least 2 s apart.
    /// </summary>
    public override void HeavyHitReaction(BaseEnemy.LimbType type)
    {
        if (isDead)
        {
            return;
        }

        anim.SetTrigger("isHit");

        anim.SetInteger("hitType", (int)type);

        if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
        {
            lastHurtSound = Time.time + 2f;
            audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
    }

    public override void Death()
    {
        // A repeated call (isDead already set by base.Death) plays no second death sound.
        if (isDead)
        {
            return;
        }

        base.Death();

        if (deathSounds.Length > 0 && haveHead)
        {
            audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
        }
    }

    /// <summary>
    /// Ignored after death. Otherwise it switches to the no-shield animations, sets speed to 3.5
    /// and clears HaveBlock, so FightBehaviour stops calling BlockControl.
    /// </summary>
    public void ShieldBroke()
    {
        if (isDead)
        {
            return;
        }

        anim.SetBool("noShield", true);
        standartSpeed = 3.5f;
        _agent.speed = 3.5f;
        HaveBlock = false;
        // Breaking the shield drops any block at once, here, as BlockControl no longer runs
        // because HaveBlock is false.
        isBlocking = false;
        anim.SetBool("blocking", false);
        if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
        {
            lastHurtSound = Time.time + 2f;
            audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
    }

    public override void OnAggro()
    {
        base.OnAggro();

        // The first shot waits attackCooldown plus -2.5 to 0.5 s: with a cooldown of 3, between
        // 0.5 and 3.5 s after aggro.
        lastAttack = Time.time + attackCooldown + Random.Range(-2.5f, 0.5f);
        lastDodge = Time.time + Random.Range(2.5f, 5f);

        if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60f)
        {
            audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
        }
        lastIdleSounds = Time.time + Random.Range(5f, 10f);

    }

    /// <summary>
    /// Unlike HeavyHitReaction, this calls the base reaction first, then rolls the same 50% hurt
    /// clip with 2 s spacing.
    /// </summary>
    public override void HitReaction(LimbType type)
    {
        if (isDead)
        {
            return;
        }
        base.HitReaction(type);


        if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
        {
            lastHurtSound = Time.time + 2f;
            audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
    }

  
}
