/*
 * Drives a ranged enemy that moves on a NavMesh agent with position updates turned off: the agent
 * plans, and OnAnimatorMove copies its next position onto the transform. Update feeds the animator
 * from the agent's local velocity and plays ambient sounds. The fight override turns toward the
 * player, picks vantage points with line of sight, strafes by random offsets, and starts dodge,
 * ranged-attack and teleport coroutines. Those coroutines and the fight logic share the flags
 * moveOnPath, isAttacking, isDodging and isTeleporting, and many actions are gated by fields
 * holding the next Time.time at which they may happen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlienDaemon : BaseEnemy
{

    #region Public Vars
    /// <summary>
    /// Start activates one of these at random and deactivates the rest; an empty array leaves them
    /// as set in the scene.
    /// </summary>
    public GameObject[] randomizedMeshes;
    /// <summary>
    /// Only read when a random repositioning roll finds no fight position; the agent is then sent
    /// straight to the player's position.
    /// </summary>
    public bool followPlayer;


    [Header("Sounds")]
    public AudioClip[] noCombatSounds;
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] shootSounds;
    public AudioClip[] dodgeSounds;
    /// <summary>
    /// Holds the earliest Time.time for the next ambient sound, not the time of the last one.
    /// </summary>
    private float lastIdleSounds;
    /// <summary>
    /// Earliest time another hurt sound may play, set 2 seconds ahead each time one plays.
    /// </summary>
    private float lastHurtSound;


    public float movementX;
    public float movementZ;
    public AudioSource audioSource;
    /// <summary>
    /// Yaw in degrees from the previous frame, seeded in Awake so the first turn delta measures
    /// only real turning.
    /// </summary>
    private float lastRotAngle;
    /// <summary>
    /// Earliest time of the next dodge; hit reactions push it later.
    /// </summary>
    private float lastDodge;
    private bool isDodging;
    private bool isAttacking;
    /// <summary>
    /// Random horizontal offset of up to 3 units on each axis, added to the fight position
    /// destination and used as the strafe target.
    /// </summary>
    private Vector3 Delta;
    private float lastDEltaChange;
    /// <summary>
    /// Until this time, no new fight position is searched for after a successful search.
    /// </summary>
    private float lastPositionChange;
    private float lastRandomChange;
    public bool isStrafing;
    private float lastTeleport;
    /// <summary>
    /// Order matters: the fight loop starts the first attack whose lastAttack has passed, and
    /// currentAttackNumber indexes it for hit reactions.
    /// </summary>
    public ShooterSoldierAi.RangedAttack[] rangedAttacks;
    public GameObject teleportIn;
    public GameObject TeleportOut;
    public GameObject modelTr;
    private bool isTeleporting;
    /// <summary>
    /// Vector3.zero means no fight position is chosen; the steering code checks for it.
    /// </summary>
    private Vector3 bestFightPosition;

    /// <summary>
    /// Candidates for both vantage points and teleport destinations; with an empty array teleport
    /// never starts and GetNewFightPosition always returns false.
    /// </summary>
    public Transform[] fightPositions;
    /// <summary>
    /// Hashes of the base layer hit states, filled in Start; while the layer 0 state matches one,
    /// the enemy stands still and won't attack, teleport or take a link.
    /// </summary>
    private List<int> DamageAnimStates = new List<int>();
    public float maxAttackRange = 40;
    #endregion



    #region Private Variables
    /// <summary>
    /// The agent's per-frame local displacement, exponentially smoothed before it becomes the
    /// animator velocity.
    /// </summary>
    private Vector2 smoothDeltaPosition = Vector2.zero;
    private Vector2 velocity = Vector2.zero;
    #endregion



    #region Targets and Parameters
    public float rotationSpeed = 240;
    /// <summary>
    /// Cleared by jumps, dodges, attacks and teleports; while false, the fight logic stops steering
    /// toward bestFightPosition.
    /// </summary>
    bool moveOnPath = true;
    #endregion


    #region Dodging
    public float dodgeRange = 1.5f;
    public float dodgeTime = 0.96f;
    public float dodgeSpeed = 6.5f;
    public bool canDodge = true; 
    #endregion
    

    /// <summary>
    /// Stays -1 until the first attack starts.
    /// </summary>
    int currentAttackNumber = -1;


    /// <summary>
    /// Scales the upward impulse per unit of distance given to projectiles that use gravity.
    /// </summary>
    public float forceKoef = 1f;








    // Use this for initialization

    public override void Awake()
    {
        base.Awake();

        tr = transform;

        _agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();        
        
        // With updatePosition off, the agent simulates nextPosition without moving the transform;
        // OnAnimatorMove does the copy.
        _agent.updatePosition = false;

        // Body part rigidbodies start kinematic so they follow the animation rather than physics.
        for (int i = 0; i < allBodyparts.Length; i++)
        {
            allBodyparts[i].isKinematic = true;
        }

        lastRotAngle = tr.rotation.eulerAngles.y;
    }
    public override void Start()
    {


        base.Start();
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.HeadHit"));
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.StomachHit"));
        DamageAnimStates.Add(Animator.StringToHash("Base Layer.ChestHit"));

        if (randomizedMeshes.Length > 0)
        {
            // The integer Random.Range excludes its maximum, so with 3 meshes the index is 0, 1 or
            // 2.
            int meshIndex = Random.Range(0, randomizedMeshes.Length);
            for (int i = 0; i < randomizedMeshes.Length; i++)
            {
                randomizedMeshes[i].SetActive(i == meshIndex);
            }
        }
    }


    // Update is called once per frame
    public override void Update()
    {
        // A dead or paralyzed enemy skips base logic, animation and sounds entirely.
        if (isDead || paralyzed)
        {
            return;
        }
        base.Update();
        UpdateAnimation();

        if (_agent.isOnOffMeshLink)
        {
            // A hit animation delays the jump; otherwise Jump plays, Parabola runs, and disabling
            // the component stops Update until EndJump re-enables it.
            if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                anim.SetTrigger("Jump");
                StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
                moveOnPath = false;
                enabled = false;
            }
        }




        if (aggro)
        {


            if (IdleSounds.Length > 0)
            {
                if (Time.time > lastIdleSounds)
                {
                    // Once the timer passes, a 50% roll is made every frame until one succeeds, so
                    // the sound comes soon after; success schedules the next 5 to 10 seconds
                    // later.
                    if (Random.Range(0f, 100f) < 50f)
                    {
                        lastIdleSounds = Time.time + Random.Range(5f, 10f);
                        audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
                    }
                }
            }
        }
        else
        {
            if (noCombatSounds.Length > 0)
            {
                if (Time.time > lastIdleSounds)
                {
                    if (Random.Range(0f, 100f) < 50f)
                    {
                        lastIdleSounds = Time.time + Random.Range(5f, 10f);
                        audioSource.PlayOneShot(noCombatSounds[Random.Range(0, noCombatSounds.Length)]);
                    }
                }
            }
        }
       
      
      
    }

    public override void EndJump()
    {
        moveOnPath = true;
        enabled = true;
    }

    void UpdateRotation()
    {
        // Only yaw is kept, so the enemy stays upright; at 240 degrees a second and 60 frames a
        // second it turns at most 4 degrees a frame.
        var rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
        rot.eulerAngles = new Vector3(0, rot.eulerAngles.y, 0);
        tr.rotation = Quaternion.RotateTowards(tr.rotation, rot, rotationSpeed * Time.deltaTime);

        // Only the sign of the yaw change (wrapped to -180..180) reaches the animator, as -1, 0 or
        // 1, with turns under 0.3 degrees a frame treated as none.
        var rotAngle = Mathf.Repeat(tr.rotation.eulerAngles.y - lastRotAngle + 180f, 360f) - 180f;

        if (Mathf.Abs(rotAngle) < 0.3f)
        {
            rotAngle = 0;
        }
        else if (rotAngle > 0)
        {
            rotAngle = 1;
        }
        else
        {
            rotAngle = -1;
        }

        // Saved after the rotation so the next frame's delta covers exactly one frame of turning.
        lastRotAngle = tr.rotation.eulerAngles.y;

        anim.SetFloat("rotation", rotAngle);
    }

    /// <summary>
    /// Updates the animation.
    /// </summary>
    void UpdateAnimation()
    {
        // The agent is disabled during a teleport, and then the animator keeps its last values.
        if (!_agent.enabled)
        {
            return;
        }
        // The gap between the agent's simulated position and the transform, projected on local
        // right and forward, gives the strafe and forward parts of the motion.
        Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

        float dx = Vector3.Dot(transform.right, worldDeltaPosition);
        float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
        Vector2 deltaPosition = new Vector2(dx, dy);


        // The factor is capped at 1; at 60 frames a second it is about 0.11, so the smoothed value
        // moves about 11% toward the new delta each frame.
        float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
        smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

        // Avoids dividing by a near-zero frame time; velocity then keeps its previous value.
        if (Time.deltaTime > 1e-5f)
        {
            velocity = smoothDeltaPosition / Time.deltaTime;
        }


        // Walking needs more than 0.5 units a second and a destination farther away than the agent
        // radius.
        bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;


        anim.SetBool("move", shouldMove);
        anim.SetFloat("Direction", velocity.x);
        anim.SetFloat("Speed", velocity.y);       


    }










    void CheckDodge()
    {
        if (PlayerLookingOnYou() && !isAttacking)
        {
            if (Time.time > lastDodge)
            {
                var isRight = Random.Range(0, 2);
                // Crossing the direction to the player with up gives a horizontal side direction;
                // the random sign picks the side, so with dodgeRange 1.5 the target is 1.5 units
                // to one side.
                var dir = Vector3.Cross((PlayerScript.instance.tr.position - tr.position), Vector3.up);

                var newPos = tr.position + dir.normalized * ((isRight == 1) ? dodgeRange : -dodgeRange);
                // The dodge target becomes the fight position, so after the dodge the enemy keeps
                // steering there until a new position is chosen.
                bestFightPosition = newPos;

                UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();


                _agent.CalculatePath(newPos, path);

                // Only complete paths start a dodge; otherwise lastDodge is unchanged and the next
                // call tries again with a new random side.
                if (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
                {
                    StartCoroutine(DodgeDur(newPos));
                    moveOnPath = false;
                    if (isRight == 0)
                    {
                        anim.SetTrigger("DodgeRight");
                    }
                    else
                    {
                        anim.SetTrigger("DodgeLeft");
                    }
                    // A successful dodge blocks the next one for 6 to 12 seconds.
                    lastDodge = Time.time + Random.Range(6f, 12f);

                    if (dodgeSounds.Length > 0)
                    {
                        if (Random.Range(0f, 100f) < 75f)
                        {
                            audioSource.PlayOneShot(dodgeSounds[Random.Range(0, dodgeSounds.Length)]);
                        }

                    }
                }
            }
        }
    }



    IEnumerator DodgeDur(Vector3 where)
    {
        isDodging = true;
        // Zero angular speed and a stopped agent keep it from turning or following its path; the
        // coroutine moves it with Move instead.
        _agent.angularSpeed = 0;
        _agent.Stop();

        float timeExit = Time.time + dodgeTime;


        while (Time.time < timeExit)
        {
            yield return new WaitForEndOfFrame();

            if (!isDead && !paralyzed && !isSubdued)
            {
                // MoveTowards never overshoots, and 6.5 units a second over 0.96 seconds allows
                // about 6.2 units, so a 1.5 unit dodge usually ends early and waits at the target.
                _agent.Move(Vector3.MoveTowards(tr.position, where, dodgeSpeed * Time.deltaTime) - tr.position);
            }


            if (Time.time > timeExit)
            {
                break;
            }
        }
        // Movement and steering are restored only if the enemy is alive and not paralyzed;
        // otherwise isDodging stays set.
        if (!isDead && !paralyzed)
        {
            moveOnPath = true;
            isDodging = false;
            _agent.angularSpeed = rotationSpeed;
            _agent.Resume();
        }

    }


    /// <summary>
    /// Because this callback exists, the Animator does not apply root motion itself; the transform
    /// follows the agent instead.
    /// </summary>
    void OnAnimatorMove()
    {

        // Update position to agent position
        tr.position = _agent.nextPosition;


    }







    public override void FightBehaviour()
    {
        base.FightBehaviour();


        UpdateRotation();

        // Dodging is skipped while a teleport is in progress.
        if (canDodge)
        {
            if (!isTeleporting)
            {
                CheckDodge();
            }
        }


        if (Time.time > lastPositionChange)
        {

            // When the player looks at and is near the enemy, a new fight position is sought;
            // success blocks searching for 4 ± 2 seconds.
            if (PlayerLookingOnYou() && PlayerNearYou())
            {
                if (GetNewFightPosition())
                {
                    lastPositionChange = Time.time + 4 + Random.Range(-2f, 2f);
                }
            }



            // Every 3 to 6 seconds, or on every call while the player is not visible, a 35% roll
            // may look for a new position; the timer resets whether or not the roll succeeds.
            if (Time.time > lastRandomChange || !CanSeePlayer())
            {
                if (Random.Range(0f, 100f) < 35f)
                {
                    if (GetNewFightPosition())
                    {
                        lastPositionChange = Time.time + 4 + Random.Range(-2f, 2f);
                    }
                    else
                    {
                        if (followPlayer)
                        {
                            _agent.SetDestination(PlayerScript.instance.tr.position);
                        }
                    }
                }
                lastRandomChange = Time.time + Random.Range(3f, 6f);
            }
        }





        // Teleports need an expired timer, no attack, dodge or hit animation in progress, and at
        // least one fight position; the next is allowed 10 to 12 seconds later.
        if (Time.time > lastTeleport && !isTeleporting && !isAttacking && !isDodging && fightPositions.Length > 0)
        {
            if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                StartCoroutine(Teleport());
                lastTeleport = Time.time + Random.Range(10f, 12f);
            }
        }




        if (Time.time > lastDEltaChange)
        {
            // While strafing, the agent is sent to a random spot near its current position,
            // re-rolled every 1 to 1.5 seconds.
            if (isStrafing)
            {
                if (bestFightPosition != Vector3.zero)
                {
                    Delta = new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));
                }
                else
                {
                    Delta = new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));
                }
                _agent.SetDestination(Delta + tr.position);

                lastDEltaChange = Time.time + Random.Range(1f, 1.5f);
            }
        }




        if (CanSeePlayer() && !isDodging)
        {
            if (!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                if (!isAttacking && !isTeleporting)
                {
                    // Only the first ready attack starts each call; an attackCooldown of 3 puts
                    // the next use 2.5 to 4.5 seconds later.
                    for (int i = 0; i < rangedAttacks.Length; i++)
                    {
                        if (Time.time > rangedAttacks[i].lastAttack)
                        {
                            StartCoroutine(AttackRoutine(rangedAttacks[i]));
                            rangedAttacks[i].lastAttack = Time.time + rangedAttacks[i].attackCooldown + Random.Range(-0.5f, 1.5f);
                            currentAttackNumber = i;

                            if (AttackSounds.Length > 0)
                            {
                                if (Random.Range(0f, 100f) < 75f)
                                {
                                    audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
                                }

                            }
                            break;
                        }
                    }
                }
            }
        }



        // This runs after the strafe step, so when a fight position exists its destination plus
        // Delta replaces the strafe destination set earlier in this call.
        if (bestFightPosition != Vector3.zero && moveOnPath && _agent.enabled && !isDodging)
        {
            _agent.SetDestination(bestFightPosition + Delta);
        }


        // Speed is left alone during a dodge because DodgeDur moves the agent itself.
        if (!isDodging)
        {
            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
            {
                _agent.speed = 0;
            }
            else
            {
                _agent.speed = standartSpeed;
            }
        }

    }






    IEnumerator AttackRoutine(ShooterSoldierAi.RangedAttack attack)
    {
        anim.SetTrigger(attack.animationName);
        // For the whole attack the agent is stopped and isAttacking blocks dodges, teleports and
        // new attacks, and makes hit reactions depend on BreaksWithDamage.
        moveOnPath = false;
        _agent.Stop();
        isAttacking = true;

        if (attack.spawnEffect)
        {
            attack.spawnEffect.Play();
        }
        yield return new WaitForSeconds(attack.preAnim);
        // If the enemy died during the wind-up, the routine ends without clearing its flags.
        if (isDead)
        {
            yield break;
        }


        // Fires projectileAmount projectiles spaced by cooldownBetweenProjectiles, checking before
        // each one for a hit animation or death.
        for (int i = 0; i < attack.projectileAmount; i++)
        {

            if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && attack.BreaksWithDamage)
            {
                // A hit breaks the volley: the rest of its projectiles are not fired.
                moveOnPath = true;
                isAttacking = false;

                if (_agent.enabled)
                {
                    _agent.Resume();
                }
                yield break;
            }
            else
            {
                if (isDead)
                {
                    break;
                }


                var newProj = Instantiate(attack.projectile, attack.spawnPoint.position, attack.spawnPoint.rotation);
                // Aims at a point 1 unit above the player, then adds a random rotation of up to
                // accuracy degrees on each axis.
                newProj.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1, 0));
                newProj.transform.Rotate(Random.Range(-attack.accuracy, attack.accuracy), Random.Range(-attack.accuracy, attack.accuracy), Random.Range(-attack.accuracy, attack.accuracy));


                var rb = newProj.GetComponent<Rigidbody>();
                newProj.GetComponent<Projectile>().parent = this;
                if ((rb) && (rb.useGravity))
                {
                    // The upward impulse grows with distance: 20 units away with forceKoef 1 gives
                    // an impulse of 20 upward.
                    float dis = Vector3.Distance(PlayerScript.instance.tr.position, attack.spawnPoint.position) * forceKoef;
                    rb.AddForce(Vector3.up * dis, ForceMode.Impulse);
                }

                if (shootSounds.Length > 0)
                {
                    audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
                }
            }
            yield return new WaitForSeconds(attack.cooldownBetweenProjectiles);
        }

        yield return new WaitForSeconds(attack.postAnim);

        if (isDead)
        {
            yield break;
        }
        moveOnPath = true;
        isAttacking = false;

        if (_agent.enabled)
        {
            _agent.Resume();
        }

        // Every attack with a different name gets an extra 0.3 to 1 seconds of delay, so two
        // attacks rarely follow back to back; attacks sharing a name are not delayed.
        for (int i = 0; i < rangedAttacks.Length; i++)
        {
            if (rangedAttacks[i].name != attack.name)
            {
                rangedAttacks[i].lastAttack += Random.Range(0.3f, 1f);
            }
        }
    }




    IEnumerator Teleport()
    {
        // The destination is chosen before the teleport begins.
        Vector3 newPos = fightPositions[Random.Range(0, fightPositions.Length)].position;


        anim.SetTrigger("Teleport");
        isTeleporting = true;
        // Disabling the component stops Update, and the disabled agent stops steering; the
        // sequence takes 4.85 to 7.35 seconds in total.
        enabled = false;
        moveOnPath = false;
        _agent.Stop();
        _agent.enabled = false;
        Instantiate(teleportIn, tr.position, tr.rotation);
        yield return new WaitForSeconds(1.35f);
        modelTr.SetActive(false);

        yield return new WaitForSeconds(Random.Range(2.5f, 5f));


        Instantiate(TeleportOut, newPos + new Vector3(0, .5f, 0), Quaternion.identity);
        yield return new WaitForSeconds(.9f);
        // The transform is moved while the agent is disabled, so the re-enabled agent starts from
        // the new spot.
        tr.position = newPos;
        yield return new WaitForSeconds(.1f);
        modelTr.SetActive(true);
        enabled = true;
        moveOnPath = true;
        _agent.enabled = true;
        for (int i = 0; i < rangedAttacks.Length; i++)
        {
            // After reappearing, every attack waits 1 to 1.5 seconds.
            rangedAttacks[i].lastAttack = Time.time + Random.Range(1f, 1.5f);
        }

        isTeleporting = false;

    }




    bool GetNewFightPosition()
    {

        List<Transform> newOptions = new List<Transform>();


        // A point qualifies if a ray from 1 unit above it toward the player, within
        // maxAttackRange, first hits a Player tagged collider, if it is more than 7 and at most
        // maxAttackRange from the player, and if it sees the player from over 45 degrees away from
        // the enemy's current line.
        for (int i = 0; i < fightPositions.Length; i++)
        {
            RaycastHit raycastHit;
            if (Physics.Raycast(fightPositions[i].position + new Vector3(0, 1, 0), PlayerScript.instance.tr.position + new Vector3(0, -.5f, 0) - fightPositions[i].position,
                out raycastHit, maxAttackRange))
            {

                if (raycastHit.collider.gameObject.CompareTag("Player"))
                {
                    if (Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) > 7)
                    {
                        if (Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) <= maxAttackRange)
                        {
                            var DirectionToPlayer = PlayerScript.instance.tr.position - tr.position;
                            var MyDirection = PlayerScript.instance.tr.position - fightPositions[i].position;

                            // Standing due south of the player, a point due east (90 degrees)
                            // qualifies, while one just west of south (about 22 degrees) does not.
                            if (Vector3.Angle(DirectionToPlayer, MyDirection) > 45.0f)
                            {
                                newOptions.Add(fightPositions[i]);
                            }
                        }
                    }
                }
            }
        }

        // Of the qualifying points, the one nearest the enemy wins; the 9999 start lets any closer
        // candidate replace it.
        float closestDistance = 9999f;
        int closestIndex = -1;
        for (int i = 0; i < newOptions.Count; i++)
        {
            if (Vector3.Distance(newOptions[i].position, tr.position) < closestDistance)
            {
                closestDistance = Vector3.Distance(newOptions[i].position, tr.position);
                closestIndex = i;
            }
        }
        if (closestIndex >= 0)
        {
            bestFightPosition = newOptions[closestIndex].position;
            return true;
        }
        else
        {
            // No candidate clears the position and returns false, which lets FightBehaviour fall
            // back to following the player.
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
        // Hits are ignored during a dodge or an attack whose BreaksWithDamage is false;
        // currentAttackNumber is set whenever an attack starts, so it indexes a valid attack here.
        if (isDodging)
        {
            return;
        }     
        if (isAttacking)
        {
            if (!rangedAttacks[currentAttackNumber].BreaksWithDamage)
            {
                return;      
            }
        }
        if (isDead)
        {
            return;
        }
        anim.SetTrigger("isHit");
        anim.SetInteger("hitType", (int)type);
        // Each hit pushes the next dodge 1 to 1.5 seconds later.
        lastDodge += Random.Range(1f, 1.5f);

        // A hurt sound needs a 50% roll and at least 2 seconds since the last one.
        if (hurtSounds.Length > 0)
        {
            if (Random.Range(0f, 100f) < 50f)
            {
                if (Time.time > lastHurtSound)
                {
                    lastHurtSound = Time.time + 2f;

                    audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
                }

            }
        }

        // Max only moves the teleport later: one due in 5 seconds stays, one due in 0.5 seconds
        // moves to 1.5 to 3 seconds.
        lastTeleport = Mathf.Max(lastTeleport, Time.time + Random.Range(1.5f, 3f));
    }



    public override void OnAggro()
    {
        base.OnAggro();

        for (int i = 0; i < rangedAttacks.Length; i++)
        {
            // On aggro, attacks wait 1 to 1.5 seconds and dodges 2.5 to 5 seconds, and the agent
            // stops turning so UpdateRotation alone sets the facing.
            rangedAttacks[i].lastAttack = Time.time + Random.Range(1f, 1.5f);
        }

        lastDodge = Time.time + Random.Range(2.5f, 5f);
        _agent.angularSpeed = 0;


        if (AgroSounds.Length > 0)
        {
            if (Random.Range(0f, 100f) < 60f)
            {
                audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
            }

        }


        // Ambient sounds are pushed 5 to 10 seconds out so none follow right after the aggro
        // sound, and teleports wait 10 to 12 seconds.
        lastIdleSounds = Time.time + Random.Range(5f, 10f);


        lastTeleport = Time.time + Random.Range(10f, 12f);

    }

    public override void HitReaction(LimbType type)
    {
        // Uses the same gates as HeavyHitReaction, but the base class plays the hit reaction
        // instead of the animator triggers.
        if (isDodging)
        {
            return;
        }
        if (isAttacking)
        {
            if (!rangedAttacks[currentAttackNumber].BreaksWithDamage)
            {
                return;
            }
        }
        if (isDead)
        {
            return;
        }
        base.HitReaction(type);
        lastDodge += Random.Range(1f, 1.5f);

        if (hurtSounds.Length > 0)
        {
            if (Random.Range(0f, 100f) < 50f)
            {
                if (Time.time > lastHurtSound)
                {
                    lastHurtSound = Time.time + 2f;

                    audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
                }

            }
        }

        lastTeleport = Mathf.Max(lastTeleport, Time.time + Random.Range(1.5f, 3f));
    }


    public override void DecapitateReaction(LimbType type)
    {
        base.DecapitateReaction(type);
    }

    public override void Death()
    {

        // The death sound plays only on the first call and only with a head attached; base.Death
        // runs on every call.
        if (!isDead)
        {
            if (deathSounds.Length > 0)
            {
                if (haveHead)
                {
                    audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
                }

            }
        }

        base.Death();
    }
}
