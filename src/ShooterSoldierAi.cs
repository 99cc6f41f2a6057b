/*
 * Drives a ranged enemy soldier whose NavMeshAgent plans movement while OnAnimatorMove copies the
 * agent's next position onto the transform, since Awake turns off the agent's own position
 * updates. While alive and not paralyzed, Update feeds the local velocity into the animator, hands
 * off-mesh links to a jump coroutine that disables the component until EndJump, and plays ambient
 * sounds. FightBehaviour turns toward the player, may dodge sideways, picks a fight position with
 * line of sight from fightPositions, can strafe with random offsets, and starts AttackRoutine for
 * the first ranged attack whose cooldown has passed. The flags isAttacking, isDodging and
 * moveOnPath tie those coroutines to the per-frame logic: while they are set they hold back new
 * attacks, dodges or destination updates. Hit reactions are ignored during dodges, and during
 * attacks that do not break with damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ShooterSoldierAi : BaseEnemy {


    public GameObject[] randomizedMeshes;
    public bool followPlayer;
    public AudioClip[] noCombatSounds;
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] shootSounds;
    public AudioClip[] dodgeSounds;
    /// <summary>
    /// Earliest time for the next ambient sound, shared by the combat and non-combat sets; pushed 5
    /// to 10 s ahead after each play and on aggro.
    /// </summary>
    private float lastIdleSounds = 0f;
    /// <summary>
    /// Gate that allows a hurt sound at most once every 2 s.
    /// </summary>
    private float lastHurtSound = 0f;
    public float movementX = 0f;
    public float movementZ = 0f;
    public AudioSource audioSource;
    /// <summary>
    /// Yaw from the previous UpdateRotation call, used to work out which way the body turned this
    /// frame.
    /// </summary>
    private float lastRotAngle = 0f;
    /// <summary>
    /// Hashes of the hit-reaction states, filled in Start. While layer 0 is in one of them, agent
    /// speed is zero, jumps and new attacks do not start, and breakable volleys stop.
    /// </summary>
    private List<int> DamageAnimStates = new List<int>();
    /// <summary>
    /// Earliest time for the next dodge; each accepted hit pushes it back by another 1 to 1.5 s.
    /// </summary>
    private float lastDodge = 0f;
    private bool isDodging = false;
    private bool isAttacking = false;
    /// <summary>
    /// Random strafe offset added to bestFightPosition when the destination is set; it stays zero
    /// unless isStrafing is on.
    /// </summary>
    private Vector3 Delta = new Vector3();
    private float lastDEltaChange = 0f;
    /// <summary>
    /// Gate for re-evaluating the fight position, set 2 to 6 s ahead after a successful pick.
    /// </summary>
    private float lastPositionChange = 0f;
    /// <summary>
    /// Gate for the random repositioning roll, set 3 to 6 s ahead each time it is checked.
    /// </summary>
    private float lastRandomChange = 0f;
    /// <summary>
    /// Used both as the raycast length and as the farthest allowed distance from a fight position
    /// to the player.
    /// </summary>
    public float maxAttackRange = 40f;
    public bool isStrafing = false;

    /// <summary>
    /// Per-attack settings, plus lastAttack as the runtime cooldown deadline. Because this is a
    /// struct, AttackRoutine works on a copy, and only writes made through the rangedAttacks array
    /// persist.
    /// </summary>
    [System.Serializable]
    public struct RangedAttack
    {


        public string name;
        public GameObject projectile;
        public Transform spawnPoint;
        public string animationName;
        /// <summary>
        /// Seconds between the trigger and the first projectile; postAnim is the wait after the
        /// last one.
        /// </summary>
        public float preAnim;
        public float postAnim;
        public float attackCooldown;
        /// <summary>
        /// Time after which this attack may start again; it is overwritten on aggro and whenever an
        /// attack is used.
        /// </summary>
        public float lastAttack;
        public float cooldownBetweenProjectiles;
        public int projectileAmount;
        /// <summary>
        /// When true, hit reactions still play during this attack, and entering a hit state ends
        /// the volley.
        /// </summary>
        public bool BreaksWithDamage;
        public ParticleSystem spawnEffect;
        /// <summary>
        /// Largest random rotation in degrees, applied on each axis to every projectile after it is
        /// aimed.
        /// </summary>
        public float accuracy;
    }

    public RangedAttack[] rangedAttacks;
    /// <summary>
    /// Vector3.zero means there is no position. It is set by GetNewFightPosition and also by
    /// CheckDodge.
    /// </summary>
    private Vector3 bestFightPosition;
    public Transform[] fightPositions;
    

    /// <summary>
    /// Because the agent does not move the transform, it only simulates; OnAnimatorMove moves the
    /// body instead. Body-part rigidbodies are made kinematic so they follow the animation. Seeding
    /// lastRotAngle with the spawn yaw keeps the first rotation delta from jumping.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        tr = transform;
        _agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        _agent.updatePosition = false;            
        for (int i = 0; i < allBodyparts.Length; i++)
        {
            allBodyparts[i].isKinematic = true;
        }

        lastRotAngle = tr.rotation.eulerAngles.y;
    }

    public override void Start()
    {
        base.Start();
        // Layer-qualified names are hashed so they can be compared with the current state's
        // nameHash in layer 0.
        DamageAnimStates.Add(Animator.StringToHash(("Base Layer.HeadHit")));
        DamageAnimStates.Add(Animator.StringToHash(("Base Layer.StomachHit")));
        DamageAnimStates.Add(Animator.StringToHash(("Base Layer.ChestHit")));

        if (randomizedMeshes.Length > 0)
        {
            // The integer Range excludes its maximum, so with 3 meshes rand is 0, 1 or 2, and
            // exactly that one mesh stays active.
            int rand = UnityEngine.Random.Range(0, randomizedMeshes.Length);

            for(int i = 0; i < randomizedMeshes.Length; i++)
            {
                randomizedMeshes[i].SetActive(i == rand);
            }
        }
    }

    public override void Update()
    {
        // When dead or paralyzed the whole method is skipped, base.Update included.
        if (!isDead)
        {
            if (!paralyzed)
            {

                base.Update();
                UpdateAnimation();
                // Unless a hit animation is playing, an off-mesh link is crossed by the Parabola
                // coroutine. Disabling the component stops Update but not running coroutines;
                // EndJump re-enables it.
                if (_agent.isOnOffMeshLink)
                {
                    if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
                    {
                        anim.SetTrigger("Jump");

                        StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
                        moveOnPath = false;
                        this.enabled = false;

                    }
                }


                if (aggro)
                {
                    // The 50% roll runs every frame once the gate has passed, so a sound follows
                    // within a few frames rather than being skipped for a full interval.
                    if (IdleSounds.Length > 0 && Time.time > lastIdleSounds && UnityEngine.Random.Range(0f, 100f) < 50f)
                    {
                        lastIdleSounds = Time.time + UnityEngine.Random.Range(5f, 10f);
                        audioSource.PlayOneShot(IdleSounds[UnityEngine.Random.Range(0, IdleSounds.Length)]);
                    }
                }
                else
                {
                    if (noCombatSounds.Length > 0 && Time.time > lastIdleSounds && UnityEngine.Random.Range(0f, 100f) < 50f)
                    {
                        lastIdleSounds = Time.time + UnityEngine.Random.Range(5f, 10f);
                        audioSource.PlayOneShot(noCombatSounds[UnityEngine.Random.Range(0, noCombatSounds.Length)]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of the off-mesh-link block in Update: it restores path following and per-frame
    /// updates.
    /// </summary>
    public override void EndJump()
    {
        moveOnPath = true;
        this.enabled = true;
    }

    void UpdateRotation()
    {

        // Only the yaw is kept, so the soldier never tilts toward a player standing higher or
        // lower, and it turns at most rotationSpeed degrees per second.
        Quaternion targetRot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
        targetRot.eulerAngles = new Vector3(0, targetRot.eulerAngles.y, 0);
        tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRot, rotationSpeed * Time.deltaTime);


        // The yaw change is collapsed to -1, 0 or 1 for the animator. For example, 10° to 14°
        // gives 4, which becomes 1, while changes under 0.3° count as no turn.
        float delta = (tr.rotation.eulerAngles.y - lastRotAngle);

        if (Mathf.Abs(delta) < 0.3f)
        {
            delta = 0;
        }
        else if (delta > 0)
        {
            delta = 1;
        }
        else
        {
            delta = -1;
        }

        lastRotAngle = tr.rotation.eulerAngles.y;

        anim.SetFloat("rotation", delta);
    }



    private Vector2 smoothDeltaPosition = Vector2.zero;
    private Vector2 velocity = Vector2.zero;
    public float rotationSpeed = 240;
    /// <summary>
    /// Cleared while dodging, attacking or jumping, which stops FightBehaviour from sending the
    /// agent to bestFightPosition.
    /// </summary>
    private bool moveOnPath = true;
    public float dodgeRange = 1.5f;
    public float dodgeTime = 0.96f;
    /// <summary>
    /// Index of the last attack started. Hit reactions read it only while isAttacking is set.
    /// </summary>
    private int currentAttackNumber = -1;
    public float dodgeSpeed = 6.5f;
    public bool canDodge = true;
    /// <summary>
    /// Multiplier on the upward impulse given to gravity-affected projectiles.
    /// </summary>
    public float forceKoef = 1f;

    void UpdateAnimation()
    {


        // The gap between where the agent wants to be and the body is projected onto the body's
        // right and forward axes, giving a local strafe and forward displacement.
        Vector3 worldDeltaPosition = _agent.nextPosition - this.transform.position;

        float dx = Vector3.Dot(this.transform.right, worldDeltaPosition);
        float dy = Vector3.Dot(this.transform.forward, worldDeltaPosition);
        Vector2 deltaPosition = new Vector2(dx, dy);

        // Exponential smoothing with a time constant of about 0.15 s. At 15 ms per frame, smooth
        // is 0.1, so the value moves 10% of the way toward the new displacement.
        var smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
        smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);
        // Skipping near-zero frame times avoids dividing by almost nothing and keeps the previous
        // velocity instead.
        if (Time.deltaTime > 1e-5f)
        {
            velocity = smoothDeltaPosition / Time.deltaTime;          
        }
        // Both are needed: enough speed, and still farther from the destination than the agent's
        // radius, so the soldier does not keep walking in place when it arrives.
        bool isMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

        anim.SetBool("move", isMove);
        anim.SetFloat("Direction", velocity.x);
        anim.SetFloat("Speed", velocity.y);

    }

    void CheckDodge()
    {
        // Dodging happens only while the player is looking at this soldier, and never in the
        // middle of an attack.
        if (PlayerLookingOnYou() && !isAttacking && Time.time > lastDodge)
        {

            int rand = UnityEngine.Random.Range(0, 2);
            // Crossing the to-player vector with up gives a horizontal sideways direction; rand
            // picks which side, at dodgeRange metres from the current spot.
            Vector3 dir = Vector3.Cross((PlayerScript.instance.tr.position - tr.position), Vector3.up);


            Vector3 dodgePos = tr.position + dir.normalized * (rand == 1 ? dodgeRange : -dodgeRange);
            // The dodge point becomes the fight position even if the path check below fails.
            bestFightPosition = dodgePos;
            NavMeshPath path = new NavMeshPath();
            _agent.CalculatePath(dodgePos, path);
            // With no complete path nothing happens and the cooldown is not reset, so another
            // dodge is tried on the next frame.
            if (path.status == NavMeshPathStatus.PathComplete)
            {
                StartCoroutine(DodgeDur(dodgePos));
                moveOnPath = false;

                if (rand == 0)
                {
                    anim.SetTrigger("DodgeRight");
                }
                else
                {
                    anim.SetTrigger("DodgeLeft");
                }

                lastDodge = Time.time + UnityEngine.Random.Range(6f, 12f);

                if (dodgeSounds.Length > 0 && UnityEngine.Random.Range(0f, 100f) < 75f)
                {
                    audioSource.PlayOneShot(dodgeSounds[UnityEngine.Random.Range(0, dodgeSounds.Length)]);
                }
            }
        }
    }

    /// <summary>
    /// The agent is halted and kept from turning, then pushed toward the target for dodgeTime
    /// seconds at dodgeSpeed, clamped so it never passes the target. At 6.5 and 0.96 it could cover
    /// about 6.2 m, so a 1.5 m dodge arrives early and then holds still.
    /// </summary>
    IEnumerator DodgeDur(Vector3 where)
    {
        isDodging = true;
        _agent.angularSpeed = 0f;
        _agent.Stop();

        float timeExit = Time.time + dodgeTime;
        while (Time.time < timeExit)
        {
            yield return new WaitForEndOfFrame();
            if (!isDead && !paralyzed && !isSubdued)
            _agent.Move(Vector3.MoveTowards(tr.position, where, dodgeSpeed * Time.deltaTime) - tr.position);

            if (Time.time > timeExit)
            {
                break;
            }
        }


        // Movement flags and agent settings come back only if the soldier is still alive and not
        // paralyzed.
        if (!isDead && !paralyzed)
        {
            moveOnPath = true;
            isDodging = false;

            _agent.angularSpeed = rotationSpeed;
            _agent.Resume();
        }
    }

    /// <summary>
    /// Because OnAnimatorMove is implemented, the animator's root motion is not applied on its own;
    /// the body follows the agent's simulated position instead.
    /// </summary>
    void OnAnimatorMove()
    {
        tr.position = _agent.nextPosition;
    }


    public override void FightBehaviour()
    {
        base.FightBehaviour();
        UpdateRotation();

        if (canDodge)
        {
        CheckDodge();
        }

        // On the position gate, a new spot is sought when the player is looking and near.
        // Separately, on its own timer or when the player is out of sight, there is a 35% chance
        // to reposition, or to chase the player directly if none is found and followPlayer is set.
        if (Time.time > lastPositionChange)
        {
            if (PlayerLookingOnYou() && PlayerNearYou())
            {
                if (GetNewFightPosition())
                {
                    lastPositionChange = Time.time + 4f + UnityEngine.Random.Range(-2f, 2f);
                }
            }
            if (Time.time > lastRandomChange || !CanSeePlayer())
            {
                if (UnityEngine.Random.Range(0f, 100f) < 35f)
                {
                    if (GetNewFightPosition())
                    {
                        lastPositionChange = Time.time + 4f + UnityEngine.Random.Range(-2f, 2f);
                    }
                    else
                    {
                        if (followPlayer)
                        {
                            _agent.SetDestination(PlayerScript.instance.tr.position);
                        }
                    }

                }

                lastRandomChange = Time.time + UnityEngine.Random.Range(3f, 6f);
            }
        }


        // Every 1 to 1.5 s a new offset of up to ±3 on x and z is chosen and the agent heads
        // there. Later in the same frame this destination can be replaced by bestFightPosition
        // plus the offset.
        if (Time.time > lastDEltaChange && isStrafing)
        {
            if (bestFightPosition != Vector3.zero)
            {
                Delta = new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range( -3f, 3f));           
            }
            else
            {
                Delta = new Vector3(UnityEngine.Random.Range(-3f, 3f), 0f, UnityEngine.Random.Range(-3f, 3f));

            }

            _agent.SetDestination(Delta + tr.position);
            lastDEltaChange = Time.time + UnityEngine.Random.Range(1f, 1.5f);
        }


        if (CanSeePlayer() && !isDodging)
        {
            if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                if (!isAttacking)
                {
                    // Attacks are checked in array order and at most one starts per frame.
                    // StartCoroutine runs up to the first yield at once, so isAttacking is already
                    // set before the next check.
                    for (int i = 0; i < rangedAttacks.Length; i++)
                    {
                        if (Time.time > rangedAttacks[i].lastAttack)
                        {
                            StartCoroutine(AttackRoutine(rangedAttacks[i]));
                            // The next use is attackCooldown plus -0.5 to 1.5 s. For example, a
                            // cooldown of 3 started at time 10 comes back between 12.5 and 14.5.
                            rangedAttacks[i].lastAttack = Time.time + rangedAttacks[i].attackCooldown + UnityEngine.Random.Range(-0.5f, 1.5f);
                            currentAttackNumber = i;

                            if (AttackSounds.Length > 0 && UnityEngine.Random.Range(0f, 100f) < 75f)
                            {
                                audioSource.PlayOneShot(AttackSounds[UnityEngine.Random.Range(0, AttackSounds.Length)]);
                            }
                            break;

                        }
                    }
                }
            }
        }

        // A failed GetNewFightPosition leaves this as zero, which stops these destination updates
        // until a new position is found.
        if (bestFightPosition != Vector3.zero && moveOnPath && _agent.enabled && !isDodging)
        {
            _agent.SetDestination(bestFightPosition + Delta);
        }

        if (!isDodging)
        {
            // Zero speed holds the soldier in place during hit animations; dodges keep whatever
            // speed they had.
            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                _agent.speed = 0f;
            }
            else
            {
                _agent.speed = standartSpeed;
            }
        }
    }

    

    /// <summary>
    /// From start to finish the soldier is busy for preAnim, plus projectileAmount times
    /// cooldownBetweenProjectiles, plus postAnim. For example, 0.5 + 3 × 0.2 + 0.4 comes to 1.5 s.
    /// </summary>
    IEnumerator AttackRoutine(RangedAttack attack)
    {
        anim.SetTrigger(attack.animationName);
        moveOnPath = false;
        _agent.Stop();
        isAttacking = true;

        if (attack.spawnEffect)
        {
            attack.spawnEffect.Play();
        }

        yield return new WaitForSeconds(attack.preAnim);
        // If the soldier dies during preAnim, the routine ends here and the movement flags are
        // left as they are.
        if (!isDead)
        {
            for (int i = 0; i < attack.projectileAmount; i++)
            {
                // A hit during a breakable attack skips that shot, frees movement and ends the
                // volley.
                if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && attack.BreaksWithDamage)
                {
                    moveOnPath = true;
                    isAttacking = false;
                    if (_agent.enabled)
                    {
                        _agent.Resume();
                    }
                    yield return new WaitForSeconds(attack.cooldownBetweenProjectiles);
                    yield break;

                }

                if (isDead)
                {
                    break;
                }


                GameObject proj = Instantiate(attack.projectile, attack.spawnPoint.position, attack.spawnPoint.rotation) as GameObject;

                // Each projectile is aimed 1 m above the player's origin before the accuracy
                // spread is applied.
                proj.transform.LookAt((PlayerScript.instance.tr.position + new Vector3(0f, 1f, 0f)));

                proj.transform.Rotate(UnityEngine.Random.Range(-attack.accuracy, attack.accuracy), UnityEngine.Random.Range(-attack.accuracy, attack.accuracy), UnityEngine.Random.Range(-attack.accuracy, attack.accuracy));

                Rigidbody rb = proj.GetComponent<Rigidbody>();

                proj.GetComponent<Projectile>().parent = this;

                if (rb && rb.useGravity)
                {
                    // Gravity-affected projectiles get an upward impulse that grows with range.
                    // For example, 20 m with forceKoef 1 gives an impulse of 20.
                    float dist = Vector3.Distance(PlayerScript.instance.tr.position, attack.spawnPoint.position) * forceKoef;
                    rb.AddForce(Vector3.up * dist, ForceMode.Impulse);

                }

                if (shootSounds.Length > 0)
                {
                    audioSource.PlayOneShot(shootSounds[UnityEngine.Random.Range(0, shootSounds.Length)]);
                }
                yield return new WaitForSeconds(attack.cooldownBetweenProjectiles);

            }


            yield return new WaitForSeconds(attack.postAnim);

            if (!isDead)
            {
                moveOnPath = true;
                isAttacking = false;
                if (_agent.enabled)
                {
                    _agent.Resume();
                }

                // Attacks whose name differs from this one get 0.3 to 1 s added to their cooldown,
                // so a different attack does not fire immediately after this one. Attacks sharing
                // its name are left alone.
                for (int i = 0; i < rangedAttacks.Length; i++)
                {

                    if (rangedAttacks[i].name != attack.name)
                    {
                        rangedAttacks[i].lastAttack += UnityEngine.Random.Range(0.3f, 1f);
                    }

                }
            }

        }
    }

    bool GetNewFightPosition()
    {

        List<Transform> positions = new List<Transform>();
        for (int i = 0; i < fightPositions.Length; i++)
        {

            RaycastHit hit;
            // The ray starts 1 m above the candidate and heads for 0.5 m below the player's
            // origin. Its first hit must be tagged Player, and the player must be more than 7 m
            // and at most maxAttackRange away.
            if (Physics.Raycast(fightPositions[i].position + new Vector3(0f, 1f, 0f), PlayerScript.instance.tr.position + new Vector3(0f, -0.5f, 0f) - fightPositions[i].position, out hit, maxAttackRange)
             && hit.collider.gameObject.CompareTag(("Player"))
             && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) > 7f
             && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) <= maxAttackRange)
            {
                Vector3 v1 = PlayerScript.instance.tr.position - tr.position;
                Vector3 v2 = PlayerScript.instance.tr.position - fightPositions[i].position;

                // The angle between soldier-to-player and candidate-to-player must exceed 45°, so
                // the new spot comes at the player from a different side. With the soldier north
                // of the player, a point to the east (90°) passes and one at 30° does not.
                if ((Vector3.Angle(v1, v2) > 45f))
                {
                    positions.Add(fightPositions[i]);
                }
            }
        }

        float mindist = 9999f;
        int indx = -1;

        // Of the candidates that pass, the one nearest the soldier wins; with none, the fight
        // position is cleared to zero.
        for (int i = 0; i < positions.Count; i++)
        {
            if (Vector3.Distance(positions[i].position, tr.position) < mindist)
            {
                mindist = Vector3.Distance(positions[i].position, tr.position);
                indx = i;
            }
        }

        if (indx >= 0)
        {
            bestFightPosition = positions[indx].position;
            return true;
        }
        else
        {
            bestFightPosition = Vector3.zero;
            return false;
        }
    }

    public override void Damage(float amount)
    {
        base.Damage(amount);
    }

    public override void HeavyHitReaction(LimbType type)
    {
        // Hits are ignored while dodging, and during an attack unless that attack is breakable.
        // Each accepted hit also delays the next dodge.
        if (!isDodging)
        {
            if (!isAttacking || rangedAttacks[currentAttackNumber].BreaksWithDamage)
            {

                if (!isDead)
                {
                    anim.SetTrigger("isHit");
                    anim.SetInteger("hitType", (int)type);
                    lastDodge += UnityEngine.Random.Range(1f, 1.5f);
                    if (hurtSounds.Length > 0 && UnityEngine.Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
                    {
                        lastHurtSound = Time.time + 2f;
                        audioSource.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
                    }
                }
            }
        }
    }

    public override void OnAggro()
    {
        base.OnAggro();
        // On aggro every attack becomes ready 1 to 1.5 s later, and the first dodge comes 2.5 to 5
        // s later.
        for (int i = 0; i < rangedAttacks.Length; i++)
        {
            rangedAttacks[i].lastAttack = Time.time + UnityEngine.Random.Range(1f, 1.5f);
        }

        lastDodge = Time.time + UnityEngine.Random.Range(2.5f, 5f);

        // With the agent's turning switched off, facing is left entirely to UpdateRotation.
        _agent.angularSpeed = 0f;

        if (AgroSounds.Length > 0 && UnityEngine.Random.Range(0f, 100f) < 60f)
        {
            audioSource.PlayOneShot(AgroSounds[UnityEngine.Random.Range(0, AgroSounds.Length)]);
        }

        lastIdleSounds = Time.time + UnityEngine.Random.Range(5f, 10f);
    }

    /// <summary>
    /// Same gating, dodge delay and hurt-sound rules as HeavyHitReaction, but the hit animation
    /// comes from base.HitReaction.
    /// </summary>
    public override void HitReaction(LimbType type)
    {
        if (!isDodging)
        {
            if (!isAttacking || rangedAttacks[currentAttackNumber].BreaksWithDamage)
            {
                if (!isDead)
                {
                    base.HitReaction(type);
                    lastDodge += UnityEngine.Random.Range(1f, 1.5f);
                    if (hurtSounds.Length > 0 && UnityEngine.Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound)
                    {
                        lastHurtSound = Time.time + 2f;
                        audioSource.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
                    }
                }
            }
        }
    }

    public override void DecapitateReaction(LimbType type)
    {
        base.DecapitateReaction(type);
    }

    public override void Death()
    {
        // The death sound plays only on the first call while still alive, and only if the head is
        // still attached; base.Death runs either way.
        if (!isDead)
        {
            if (deathSounds.Length > 0 && haveHead)
            {
                audioSource.PlayOneShot(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
            }
        }
        base.Death();
    }
}
