/*
 * Drives an enemy that glides between preset fightPositions without a NavMesh agent, turns toward
 * the player and fires projectiles at them. GetNewFightPosition picks a target point into
 * bestFightPosition, and Update moves toward it each frame; Vector3.zero there means no target and
 * stops all movement. FightBehaviour, an override of the base class, decides when to pick a new
 * point and when to start AttackRoutine, both paced by Time.time deadlines kept in fields. Awake
 * sets tr before anything else uses it and picks the first point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AlienEye : BaseEnemy
{
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] shootSounds;
    /// <summary>
    /// Time.time after which another idle sound may play; Update and OnAggro both push it 5 to 10
    /// seconds ahead.
    /// </summary>
    private float lastIdleSounds = 0f;               
    private float lastHurtSound = 0f;    
    

    public float movementX = 0f;

    public float movementZ = 0f;

    public AudioSource audioSource;
    private Vector2 smoothDeltaPosition = Vector2.zero;
    private Vector2 velocity = Vector2.zero;
    private float lastRotAngle;
    private float rotDiff;
    private Vector3 Delta;
    private float lastDEltaChange;
    private float lastPositionChange;
    private float lastRandomChange;
    public Transform eye;
    public GameObject projectile;
    public Transform spawnPoint;
    public ParticleSystem spawnEffect;
    public float maxAttackRange = 40.0f;
    public float rotationSpeed = 240;
    public float speed = 3;
    
    public Transform[] fightPositions;
    /// <summary>
    /// Target for Update's movement; Vector3.zero stands for no usable point, so a fight position
    /// placed exactly at the world origin would count as none.
    /// </summary>
    private Vector3 bestFightPosition;
    public GameObject Impact;
    public GameObject explosion;
    public GameObject eyeFall;
    

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        tr = transform;
        anim = GetComponentInChildren<Animator>();

        if (GetNewFightPosition())
        {
            // Holds off the first repositioning check for 2 to 6 seconds (4 plus or minus 2).
            lastPositionChange = Time.time + 4 + Random.Range(-2f, 2f);
        }

        lastRotAngle = tr.rotation.eulerAngles.y;

    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        // A dead or paralyzed eye neither runs base behaviour nor moves or plays sounds.
        if (!isDead && !paralyzed)
        {
            base.Update();


            if (bestFightPosition != Vector3.zero)
            {
                // Within 0.5 units the point counts as reached; MoveTowards never overshoots, so
                // the eye stops cleanly.
                if (Vector3.Distance(tr.position, bestFightPosition) > 0.5f)
                {
                    tr.position = Vector3.MoveTowards(tr.position, bestFightPosition, speed * Time.deltaTime);

                    Quaternion targetRotation = Quaternion.LookRotation(bestFightPosition - tr.position);
                    // Only the yaw is kept, so the body turns on the horizontal plane and never
                    // tilts toward the target.
                    targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
                    tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, rotationSpeed * Time.deltaTime);
                }
                else
                {
                    // Once parked, the eye turns toward a point one unit above the player's
                    // origin, again yaw only, at rotationSpeed degrees per second.
                    Quaternion targetRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position + Vector3.up - tr.position);
                    targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
                    tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, rotationSpeed * Time.deltaTime);
                }

            }


            // Once the timer expires there is a 50% chance per frame, so the sound usually follows
            // within a few frames; the timer then restarts at 5 to 10 seconds.
            if(aggro && IdleSounds.Length>0 && Time.time > lastIdleSounds && Random.Range(0f,100f)<50)
            {
                lastIdleSounds = Time.time + Random.Range(5f, 10f);
                audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
            }
        }
    }

    public override void FightBehaviour()
    {
        base.FightBehaviour();

        

        // Repositioning is considered only after the current hold time ends; any successful pick
        // below restarts it at 2 to 6 seconds.
        if(Time.time > lastPositionChange)
        {
            // Being looked at by the player forces a move attempt.
            if (PlayerLookingOnYou())
            {
                if (GetNewFightPosition())
                {
                    lastPositionChange = Time.time + 4 + Random.Range(-2f, 2f);
                }
            }
            // Separately, every 3 to 6 seconds or on any frame without line of sight there is a
            // 35% chance to move; the random timer resets whenever this branch runs.
            if (Time.time > lastRandomChange || !CanSeePlayer())
            {
                if(Random.Range(0f,100f) < 35)
                {
                    if (GetNewFightPosition())
                    {
                        lastPositionChange = Time.time + 4 + Random.Range(-2f, 2f);
                    }
                }
                lastRandomChange = Time.time + Random.Range(3f, 6f);

            }
        }

        
        // Shooting needs line of sight; meanwhile the eye transform tracks a point one unit above
        // the player's origin.
        if(CanSeePlayer())
        {
            eye.LookAt(PlayerScript.instance.tr.position + Vector3.up);
            if (Time.time > lastAttack)
            {
                StartCoroutine(AttackRoutine());
                // The next shot waits attackCooldown plus -0.5 to 1.5 seconds; with attackCooldown
                // 2 that is 1.5 to 3.5 seconds.
                lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
            }
        }

    }

    IEnumerator AttackRoutine()
    {
        if(spawnEffect)
            spawnEffect.Play();

        if (!isDead)
        {
            // The projectile spawns at spawnPoint and is then re-aimed at one unit above the
            // player, so spawnPoint's facing does not set the shot direction.
            GameObject newB = (GameObject)Instantiate(projectile, spawnPoint.position, spawnPoint.rotation);
            newB.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1, 0));

            Rigidbody r = newB.GetComponent<Rigidbody>();

            newB.GetComponent<Projectile>().parent = this;

            if(shootSounds.Length > 0)
            {
                audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
            }
           
            yield return new WaitForSeconds(0f);
        }
    }

    /// <summary>
    /// Returns true and stores the chosen point in bestFightPosition, or sets it to Vector3.zero
    /// and returns false when no candidate qualifies.
    /// </summary>
    bool GetNewFightPosition()
    {
        List<Transform> goodFightPositions = new List<Transform>();

        for (int i = 0; i < fightPositions.Length; i++)
        {
            RaycastHit hi;
            // A candidate must see the player: the ray starts one unit above the point, heads
            // toward half a unit below the player's origin, and its first hit within
            // maxAttackRange must carry the Player tag.
            if (Physics.Raycast(fightPositions[i].position + new Vector3(0, 1, 0), PlayerScript.instance.tr.position + new Vector3(0, -0.5f, 0) - fightPositions[i].position, out hi, maxAttackRange))
            {
                if (hi.collider.gameObject.CompareTag("Player"))
                {
                    // Keeps only candidates more than 7 units from the player and no farther than
                    // maxAttackRange.
                    if(Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) > 7 && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) <= maxAttackRange)
                    {

                        Vector3 dir1 = PlayerScript.instance.tr.position - tr.position;
                        Vector3 dir2 = PlayerScript.instance.tr.position - fightPositions[i].position;

                        // The player-to-eye and player-to-candidate directions must differ by more
                        // than 45 degrees, so the eye moves to a clearly different side; a point
                        // straight behind the eye as seen from the player gives 0 degrees and is
                        // rejected.
                        if(Vector3.Angle(dir1, dir2) > 45)
                        {
                            goodFightPositions.Add(fightPositions[i]);
                        }
                    }
                }
            }
        }

        // Of the remaining candidates, the one closest to the eye's current position wins; 9999
        // only needs to exceed any real distance.
        float bestDist = 9999;
        int bestID = -1;

        for (int i = 0; i < goodFightPositions.Count; i++)
        {
            if (Vector3.Distance(goodFightPositions[i].position, tr.position) < bestDist)
            {
                bestDist = Vector3.Distance(goodFightPositions[i].position, tr.position);
                bestID = i;
            }
        }


        if (bestID >= 0)
        {
            bestFightPosition = goodFightPositions[bestID].position;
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

        // Each hit spawns the Impact effect at a random offset of up to half a unit per axis.
        Instantiate(Impact, tr.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)), Quaternion.identity);
    }

    public override void HeavyHitReaction(LimbType type)
    {
        
    }


    public override void OnAggro()
    {
        base.OnAggro();
        if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60)
        {
            audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
        }

        lastIdleSounds = Time.time + Random.Range(5f, 10f);
    }

    

    /// <summary>
    /// Returning at once skips the base hit reaction, so hits never interrupt the eye.
    /// </summary>
    public override void HitReaction(LimbType type)
    {
        return;
    }

    public override void DecapitateReaction(LimbType type)
    {
        base.DecapitateReaction(type);
    }

    public override void Death()
    {
        // Handles death without calling base.Death: it zeroes health, marks the enemy dead and
        // disables this component before reporting to the level manager.
        health = 0;
        isDead = true;
        enabled = false;
        LevelManagerBase.instance.EnemyDied(this);

        // explosion and eyeFall are detached before Destroy so they stay in the scene after this
        // object is removed.
        explosion.SetActive(true);
        explosion.transform.parent = null;

        eyeFall.SetActive(true);
        eyeFall.transform.parent = null;

        Destroy(gameObject);
    }

}
