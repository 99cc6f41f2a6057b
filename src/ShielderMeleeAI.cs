/*
 * A shielded melee enemy that chases the player on a NavMeshAgent. Start turns off the agent's own
 * position updates, and OnAnimatorMove copies the agent's next position into the transform.
 * FightBehaviour chases while beyond attackRange, with short speed bursts while the shield holds,
 * and swings through AttackRoutine once in range and off cooldown. Swing timings use preAnim,
 * weaponActivationTime and postAnim while the shield holds, and their "2" versions after
 * ShieldBroke, which a ShieldCollider can trigger by message. Off-mesh links disable this
 * component until EndJump re-enables it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using System.Collections.Generic;

public class ShielderMeleeAI : BaseEnemy
{
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] swingSounds;
    private float lastIdleSounds;
    private float lastHurtSound;
    public AudioSource audioSource;
    private float lastDodge;
    private float lastRotAngle;
    bool isAttacking;
    float lastChangePath = 0;
    public float preAnim;
    public float postAnim;
    public float weaponActivationTime;
    public float preAnim2;
    public float postAnim2;
    public float weaponActivationTime2;
    public GameObject hammer;
   
    private float lastSpeedUp;
    bool isSpedUp;
    public GameObject shieldGo;
    /// <summary>
    /// Full-path hashes of hit-reaction states; while the animator is in one, the agent is held at
    /// speed 0 and a pending swing is cancelled.
    /// </summary>
    List<int> DamageAnimStates = new List<int>();
    public float maxAttackRange = 40;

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
        // With updatePosition off the agent only simulates; OnAnimatorMove moves the transform to
        // nextPosition.
        _agent.updatePosition = false;

        base.Start();
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.Hit"));
    }

    public override void Update()
    {
        if (!isDead)
        {

            base.Update();

            UpdateAnimation();
            // On an off-mesh link, unless in a hit state, the jump plays along a Parabola
            // coroutine and this component disables itself. That stops Update but lets the
            // coroutine keep running; EndJump turns the component back on.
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

            if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f)
            {
                lastIdleSounds = Time.time + Random.Range(5f, 10f);
                audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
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
        // move is true above 0.2 units per second of agent velocity.
        anim.SetBool("move", _agent.velocity.magnitude > 0.2f);
        anim.SetFloat("Speed", _agent.velocity.magnitude);

    }

    /// <summary>
    /// True when the player's camera points within 15 degrees of the direction toward this enemy.
    /// </summary>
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
        // Beyond attackRange and not swinging, the enemy chases. While the shield holds, a burst
        // starts whenever its timer has passed and lasts 4–5 s, after which the next burst waits
        // 12–15 s. Without the shield no new burst starts, but one in progress still runs out.
        if (Vector3.Distance(tr.position,PlayerScript.instance.tr.position) > attackRange && !isAttacking)
        {
            _agent.SetDestination(PlayerScript.instance.tr.position);
            _agent.Resume();

            if (HaveBlock && !isSpedUp)
            {
                if (Time.time > lastSpeedUp)
                {
                    isSpedUp = true;
                    lastSpeedUp = Time.time + Random.Range(4f, 5f);
                }
            }

            if (isSpedUp)
            {
                if (Time.time > lastSpeedUp)
                {
                    isSpedUp = false;
                    lastSpeedUp = Time.time + Random.Range(12f, 15f);
                }
            }
        }
        else
        {
            // Within attackRange, or mid-swing, the agent is stopped.
            _agent.Stop();
        }

        // A swing needs the player in range, no swing running and the cooldown passed. It first
        // snaps the enemy's yaw to face the player, and it ends any burst and restarts the 12–15 s
        // wait.
        if (! (Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > attackRange) && ! isAttacking && Time.time > lastAttack)
        {
            Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
            tr.rotation = rot;
            StartCoroutine(AttackRoutine());
            lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
            if (isSpedUp)
            {
                isSpedUp = false;
                lastSpeedUp = Time.time + Random.Range(12f, 15f);
            }

            if (AttackSounds.Length > 0)
            {
                audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
            }

        }

        // Speed is set last on each call: zero in a hit state, standartSpeed with 240 degrees/s
        // turning normally, or 4 with slow 60 degrees/s turning during a burst.
        if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
        {
            _agent.speed = 0;
        }
        else if (!isSpedUp)
        {
            _agent.speed = standartSpeed;
            _agent.angularSpeed = 240f;
        }
        else
        {
            _agent.speed = 4f;
            _agent.angularSpeed = 60f;
        }
    }



    /// <summary>
    /// Stops the agent and waits the pre-swing time. It then enables the hammer collider for the
    /// activation window, waits the post time and frees movement. Each wait picks the shield or
    /// no-shield timing when it starts, so a shield broken mid-swing changes only the later waits.
    /// </summary>
    IEnumerator AttackRoutine()
    {
        anim.SetTrigger("Attack");
        moveOnPath = false;
        _agent.Stop();
        isAttacking = true;

        yield return new WaitForSeconds(HaveBlock ? preAnim : preAnim2);

        if (swingSounds.Length > 0)
        {
            audioSource.PlayOneShot(swingSounds[Random.Range(0, swingSounds.Length)]);
        }

        if (!isDead)
        {
            // If hit as the swing lands, the hammer stays off and the enemy is freed at once; the
            // routine still waits out both remaining times and frees it again at the end.
            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();
                yield return new WaitForSeconds(HaveBlock ? weaponActivationTime : weaponActivationTime2);
            }
            else
            {
                hammer.GetComponent<Collider>().enabled = true;
                
                yield return new WaitForSeconds(HaveBlock ? weaponActivationTime : weaponActivationTime2);
                hammer.GetComponent<Collider>().enabled = false;
            }
         
            yield return new WaitForSeconds(HaveBlock ? postAnim : postAnim2);
            if (!isDead)
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();
            }

        }

    }

    public override void Damage(float amount)
    {
        base.Damage(amount);
    }

    public override void HeavyHitReaction(BaseEnemy.LimbType type)
    {

        if (anim)
        {
            anim.SetTrigger("isHit");
        }

        // Hurt clips have a 50% chance and play at least 2 s apart.
        if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
        {
            lastHurtSound = Time.time + 2f;
            audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
    }

    public override void Death()
    {
        base.Death();
        // The hammer is dropped as a loose physics object: unparented, non-kinematic, with gravity
        // and a solid collider, and removed after 30 s.
        if (hammer)
        {
            Rigidbody r = hammer.GetComponent<Rigidbody>();
            hammer.transform.parent = null;
            r.isKinematic = false;
            r.useGravity = true;
            hammer.GetComponent<Collider>().isTrigger = false;
            hammer.GetComponent<Collider>().enabled = true;      
            DestroyAfter dest = hammer.gameObject.AddComponent<DestroyAfter>();
            dest.timeD = 30f;
        }

        if (deathSounds.Length > 0 && haveHead && !isDead)
        {
            audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
        }
    }

    /// <summary>
    /// Sent by message when the shield breaks. It switches to the no-shield animations, fixes speed
    /// at 3.5, stops new speed bursts, and makes later swings use the "2" timings.
    /// </summary>
    public void ShieldBroke()
    {
        anim.SetBool("noShield", true);
        standartSpeed = 3.5f;
        _agent.speed = 3.5f;
        HaveBlock = false;

        if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
        {
            lastHurtSound = Time.time + 2f;
            audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
    }

    public override void OnAggro()
    {
        base.OnAggro();

        // The first swing waits attackCooldown plus -2.5 to 0.5 s; with a cooldown of 3 that is
        // 0.5 to 3.5 s.
        lastAttack = Time.time + attackCooldown + Random.Range(-2.5f, 0.5f);
        if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60f)
        {
            audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
        }
    }

    /// <summary>
    /// Left empty, so light hits neither call the base reaction nor play a sound; only
    /// HeavyHitReaction reacts.
    /// </summary>
    public override void HitReaction(LimbType type)
    {

    }

  
}
