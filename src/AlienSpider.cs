/*
 * Runs a NavMesh-guided melee enemy that also fires a charged laser. The agent plans the path but
 * does not move the transform itself: UpdateAnimation reads the agent's next position to drive the
 * Animator, and OnAnimatorMove copies that position onto the transform. FightBehaviour chases the
 * player and starts at most one melee AttackRoutine per frame, or a FireLaserSingle coroutine. The
 * isAttacking, isFiringLaser and moveOnPath flags, along with each attack's cooldown, keep these
 * actions from overlapping. DamageAnimStates, filled in Start, lists the hit and laser animator
 * states that block new actions and freeze the agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AlienSpider : BaseEnemy
{
    public AudioClip[] noCombatSounds;
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] swingSounds;
    public AudioClip[] dodgeSounds;

    public AudioSource audioSource;
    private float lastIdleSounds = 0f;
    private float lastHurtSound = 0f;

    public float movementX = 0f;

    public float movementZ = 0f;

    private float lastRotAngle;
    private float lastDodge;
    private bool isAttacking;

    private float lastChangePath;

    public MeleeSoldierAi.MeleeAttack[] meleeAttacks;

    public Transform spear;
    public Transform spear2;

    public TrailRenderer trail;
    public TrailRenderer trail2;

    public GameObject laserGo;
    public GameObject laserImpactGo;
    public LineRenderer laserRenderer;
    public ParticleSystem laserMuzzle;

    public bool isFiringLaser;
    private float lastlaserFire;

    /// <summary>
    /// Full-path hashes of animator states during which the spider may not start attacks, jump or
    /// replay hit reactions; compared against the base layer's current state.
    /// </summary>
    List<int> DamageAnimStates = new List<int>();
    private Vector2 smoothDeltaPosition = Vector2.zero;
    private Vector2 velocity = Vector2.zero;

    public float maxAttackRange = 40.0f;
    /// <summary>
    /// False while jumping, attacking or lunging; FightBehaviour re-targets the agent only while
    /// this is true.
    /// </summary>
    bool moveOnPath = true;
    public float rotationSpeed = 240;
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        tr = transform;
        _agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();

        // With updatePosition off, the agent only simulates movement; OnAnimatorMove writes its
        // nextPosition back to the transform.
        _agent.updatePosition = false;

        // Every body part rigidbody starts kinematic, so physics forces do not move it.
        for (int i = 0; i < allBodyparts.Length; i++)
        {
            allBodyparts[i].isKinematic = true;
        }
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.GetHit"));
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.Laser"));

        // The laser cannot fire within the first 5 seconds.
        lastlaserFire = Time.time + 5;

        lastRotAngle = tr.rotation.eulerAngles.y;
    }

    // Update is called once per frame
    public override void Update()
    {
        if (!isDead)
        {
            base.Update();
            UpdateAnimation();

            // An off-mesh link triggers a jump unless the spider is in a hit or laser state or
            // attacking; disabling this component stops Update until EndJump re-enables it and
            // restores path following.
            if (_agent.isOnOffMeshLink)
            {
                if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && !isAttacking)
                {
                    anim.SetTrigger("Jump");
                    StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
                    moveOnPath = false;
                    this.enabled = false;
                }
            }

            if (aggro)
            {
                // With aggro the clip comes from IdleSounds, otherwise from noCombatSounds; both
                // share one 5 to 10 second timer and a 50% chance per frame once it expires.
                if (IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50)
                {
                    lastIdleSounds = Time.time + Random.Range(5f, 10f);
                    audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
                }
            }
            else
            {
                if (noCombatSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50)
                {
                    lastIdleSounds = Time.time + Random.Range(5f, 10f);
                    audioSource.PlayOneShot(noCombatSounds[Random.Range(0, noCombatSounds.Length)]);
                }
            }
        }
    }

    public override void EndJump()
    {
        moveOnPath = true;
        this.enabled = true;
    }

    private void UpdateAnimation()
    {
        // Offset from the transform to where the agent has simulated itself; with updatePosition
        // off the two drift apart until OnAnimatorMove syncs them.
        Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

        // Map 'worldDeltaPosition' to local space
        float dx = Vector3.Dot(transform.right, worldDeltaPosition);
        float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
        Vector2 deltaPosition = new Vector2(dx, dy);

        // Low-pass filter the deltaMove
        float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
        // At 60 fps smooth is about 0.0167 / 0.15 ≈ 0.11, so each frame moves 11% of the way
        // toward the new delta; frames of 0.15 seconds or longer take it in full.
        smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

        // Update velocity if time advances
        if (Time.deltaTime > 1e-5f)
            velocity = smoothDeltaPosition / Time.deltaTime;

        // The walk plays only above 0.5 units per second and while more than one agent radius from
        // the end of the path, so it stops once the spider is about on its destination.
        bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

        // Update animation parameters
        anim.SetBool("move", shouldMove);
        // Speed gets only the forward component; sideways drift does not change it.
        anim.SetFloat("Speed", velocity.y);
    }

    /// <summary>
    /// Copies the agent's simulated position onto the transform, the only place in this class where
    /// the transform follows the agent.
    /// </summary>
    void OnAnimatorMove()
    {
        // Update position to agent position
        transform.position = _agent.nextPosition;


    }

    public override void FightBehaviour()
    {
        base.FightBehaviour();

        if (moveOnPath)
        {
            // Re-paths to the player's current position at most every 0.2 seconds while path
            // following is allowed.
            if (Time.time > lastChangePath)
            {
                lastChangePath = Time.time + 0.2f;
                _agent.SetDestination(PlayerScript.instance.tr.position);
            }
        }

        // Melee is considered only outside hit and laser states, when facing within 30 degrees of
        // the player and with no attack or laser in progress.
        if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 30 && !isAttacking && !isFiringLaser)
        {
            for (int i = 0; i < meleeAttacks.Length; i++)
            {
                // Attacks are tried in array order, and the first whose cooldown has passed and
                // whose range band holds the player wins; break allows one start per frame. A
                // player 3 units away matches minRange 0 and attackRange 4, but not minRange 5.
                if (Time.time > meleeAttacks[i].lastAttack && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < meleeAttacks[i].attackRange && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) >= meleeAttacks[i].minRange)
                {
                    StartCoroutine(AttackRoutine(meleeAttacks[i]));
                    _agent.ResetPath();
                    // The cooldown is attackCooldown plus -0.5 to 1.5 seconds.
                    meleeAttacks[i].lastAttack = Time.time + meleeAttacks[i].attackCooldown + Random.Range(-0.5f, 1.5f);
                    if (AttackSounds.Length > 0)
                    {
                        audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
                    }
                    break;
                }
            }
        }


        // The laser needs line of sight, no melee in progress and the player more than 8 units
        // away; the next shot comes at least 10 seconds later, and melee recoveries push it
        // further.
        if(!isAttacking && Time.time > lastlaserFire && CanSeePlayer() && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > 8)
        {
            StartCoroutine(FireLaserSingle());
            lastlaserFire = Time.time + 10;
        }

        if (!isAttacking)
        {
            Quaternion targetRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
            tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
        else
        {
            Quaternion targetRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
            targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
            // While attacking, the turn rate drops to 120 degrees per second, so a swing still
            // tracks the player, only slower.
            tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, 120 * Time.deltaTime);
        }

        int currentState = anim.GetCurrentAnimatorStateInfo(0).nameHash;

        // The agent stands still in hit and laser states and goes back to standartSpeed otherwise,
        // checked every fight frame.
        if (DamageAnimStates.Contains(currentState))
        {
            _agent.speed = 0;
        }
        else
        {
            _agent.speed = standartSpeed;
        }
    }


    /// <summary>
    /// Runs windup (preAttackTime), active weapon colliders (weaponActivationTime), then recovery
    /// (postAttackTime); isAttacking and moveOnPath stay set for the whole sequence unless the
    /// swing is broken.
    /// </summary>
    IEnumerator AttackRoutine(MeleeSoldierAi.MeleeAttack attack)
    {
        anim.SetTrigger(attack.animationTrigger);
        moveOnPath = false;
        _agent.Stop();
        isAttacking = true;
        // A positive movementRange runs a lunge in parallel with the windup.
        if (attack.movementRange > 0)
        {
            StartCoroutine(AttackMovement(attack.movementRange, attack.moveExitTime, attack.moveSpeed));
        }
        yield return new WaitForSeconds(attack.preAttackTime);

        if (trail != null)
        {
            trail.enabled = true;
        }
        if (trail2 != null)
        {
            trail2.enabled = true;
        }

        if (swingSounds.Length > 0)
        {
            audioSource.PlayOneShot(swingSounds[Random.Range(0, swingSounds.Length)]);
        }

        if (!isDead)
        {
            // If the spider was hit during the windup, the swing is cancelled and movement
            // resumes; the coroutine still waits out the activation time and the trail
            // teardown, but leaves the flags and the agent to any attack started since.
            bool broken = DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash);
            if (broken)
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();
                yield return new WaitForSeconds(attack.weaponActivationTime);
            }
            else
            {
                // spear must be assigned; spear2 is optional.
                spear.GetComponent<Collider>().enabled = true;
                if (spear2)
                {
                    spear2.GetComponent<Collider>().enabled = true;
                }
                yield return new WaitForSeconds(attack.weaponActivationTime);
                spear.GetComponent<Collider>().enabled = false;
                if (spear2)
                {
                    spear2.GetComponent<Collider>().enabled = false;
                }
            }
            if (trail != null)
            {
                trail.enabled = false;
            }
            if (trail2 != null)
            {
                trail2.enabled = false;
            }

            yield return new WaitForSeconds(attack.postAttackTime);

            // After recovery, movement resumes; every other attack is delayed by 0.3 to 1 second
            // and the laser by 2 to 3 seconds, so actions do not chain back to back.
            if (!isDead && !broken)
            {
                moveOnPath = true;
                isAttacking = false;
                _agent.Resume();

                for (int i = 0; i < meleeAttacks.Length; i++)
                {
                    // Attacks are matched by name, so an entry sharing the current attack's name
                    // keeps its cooldown.
                    if (meleeAttacks[i].name != attack.name)
                    {
                        meleeAttacks[i].lastAttack += Random.Range(0.3f, 1f);
                    }
                }

                lastlaserFire += Random.Range(2f, 3f);
            }
        }
        
    }

    /// <summary>
    /// Fires in two phases of 20 ticks at 0.05 seconds each: about one second of aiming with no
    /// beam, then about one second of beam with hit checks, followed by a 0.5 second cool-off.
    /// </summary>
    IEnumerator FireLaserSingle()
    {
        isFiringLaser = true;
        anim.SetTrigger("LaserFire");

        // Aim starts 1.25 units above the player's origin with up to 0.3 units of random error per
        // axis, so it closes in on the player instead of snapping.
        Vector3 currentFiringPos = PlayerScript.instance.tr.position + Vector3.up * 1.25f + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f)); ;

        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(0.05f);
            // Each step uses Time.deltaTime, the frame time, not the 0.05 second wait; at 60 fps
            // that is about 0.29 units per tick.
            currentFiringPos = Vector3.MoveTowards(currentFiringPos, PlayerScript.instance.tr.position + Vector3.up * 1.25f, 17.5f * Time.deltaTime);
        }
        laserGo.SetActive(true);
        laserMuzzle.Play();
        for (int i = 0; i < 20; i++)
        {
            // While the beam is on, the target drops to one unit above the player's origin.
            currentFiringPos = Vector3.MoveTowards(currentFiringPos, PlayerScript.instance.tr.position + Vector3.up, 17.5f * Time.deltaTime);
            RaycastHit hit;
            // The ray goes from laserGo toward the aim point for up to 100 units, while the drawn
            // line starts at the muzzle.
            if (Physics.Raycast(laserGo.transform.position, currentFiringPos - laserGo.transform.position, out hit, 100))
            {
                laserRenderer.SetPosition(0, laserMuzzle.transform.position);
                laserRenderer.SetPosition(1, hit.point);
                if (hit.collider.CompareTag("Player"))
                {
                    // Each tick that hits the player sends 2 damage, up to 40 over 20 ticks; a
                    // receiver with no Damage method is ignored.
                    PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(2, tr, vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
                }

                laserImpactGo.transform.position = hit.point;
            }
            else
            {
                laserRenderer.SetPosition(0, laserMuzzle.transform.position);
                // On a miss, the beam and the impact marker end at the aim point itself.
                laserRenderer.SetPosition(1, currentFiringPos);

                laserImpactGo.transform.position = currentFiringPos;
            }
            yield return new WaitForSeconds(0.05f);
            // Death cuts the beam short, but the cleanup below still runs.
            if (isDead)
                break;
        }
        laserGo.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        isFiringLaser = false;

        for (int i = 0; i < meleeAttacks.Length; i++)
        {
            // After a laser, every melee attack waits a further 1.3 to 1.5 seconds.
            meleeAttacks[i].lastAttack += Random.Range(1.3f, 1.5f);
        }
    }

    /// <summary>
    /// Lunges range units toward where the player will be in 0.3 seconds, and always takes exitTime
    /// seconds in total.
    /// </summary>
    IEnumerator AttackMovement(float range, float exitTime, float speed)
    {
        // Adds 0.3 seconds of the player's current velocity to lead a moving target; only the
        // direction of the result is used.
        Vector3 perp = PlayerScript.instance.tr.position - tr.position + PlayerScript.instance.m_Player.Velocity.Get() * 0.3f;
        Vector3 Delta = tr.position + perp.normalized * range;

        // angularSpeed 0 stops the agent from turning during the lunge; the end of the coroutine
        // restores it to rotationSpeed.
        _agent.angularSpeed = 0;
        _agent.Stop();

        float timeExit = Time.time + exitTime;
        
        while (Vector3.Distance(tr.position, Delta) > 0.1f)
        {
            yield return new WaitForEndOfFrame();
            // While dead, paralyzed or subdued the step is skipped, but the exit time keeps
            // counting.
            if (!isDead && !paralyzed && !isSubdued)
            {
                _agent.Move(Vector3.MoveTowards(tr.position, Delta, speed * Time.deltaTime) - tr.position);
            }
            if (Time.time > timeExit)
                break;
        }
        // Waits out the rest of exitTime even if the destination was reached early.
        while (Time.time < timeExit)
        {
            yield return new WaitForEndOfFrame();
        }
        // Path following, turn rate and agent movement come back only if the spider is alive and
        // not paralyzed.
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
        // The isDead guard means the spears drop and the death sound plays once even if Death is
        // called again; base.Death always runs.
        if (!isDead)
        {
            if (spear)
            {
                // Each spear is unparented and turned into a solid, gravity-affected physics
                // object, with a DestroyAfter component whose timeD is 30.
                Rigidbody r = spear.GetComponent<Rigidbody>();
                r.transform.parent = null;
                r.useGravity = true;
                r.isKinematic = false;
                r.GetComponent<Collider>().isTrigger = false;
                r.GetComponent<Collider>().enabled = true;
                DestroyAfter d = r.gameObject.AddComponent<DestroyAfter>();
                d.timeD = 30;
            }
            if (spear2)
            {
                Rigidbody r = spear2.GetComponent<Rigidbody>();
                r.transform.parent = null;
                r.useGravity = true;
                r.isKinematic = false;
                r.GetComponent<Collider>().isTrigger = false;
                r.GetComponent<Collider>().enabled = true;
                DestroyAfter d = r.gameObject.AddComponent<DestroyAfter>();
                d.timeD = 30;
            }

            // No death sound plays once the head is gone.
            if (deathSounds.Length > 0 && haveHead)
            {
                audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
            }
        }

        base.Death();
    }

    public override void OnAggro()
    {
        base.OnAggro();
        for (int i = 0; i < meleeAttacks.Length; i++)
        {
            // Every melee attack becomes available 1 to 1.5 seconds after aggro.
            meleeAttacks[i].lastAttack = Time.time + Random.Range(1f, 1.5f);
        }

        lastDodge = Time.time + Random.Range(2.5f, 5f);

        if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60)
        {
            audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
        }
    }

    public override void HitReaction(LimbType type)
    {
        // A hit during a hit or laser state does not restart the reaction.
        if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
        {
            base.HitReaction(type);
            // A hurt sound has a 50% chance and needs at least 2 seconds since the last one.
            if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50 && Time.time > lastHurtSound)
            {
                lastHurtSound = Time.time + 2;
                audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }
        }
    }
}
