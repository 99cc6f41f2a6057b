/*
 * A ranged enemy that turns its animator toward the player each frame and, in combat, fires
 * volleys of projectiles using the first entry of rangedAttacks. FightBehaviour starts
 * AttackRoutine when the player is visible, no volley is running and that attack's cooldown has
 * passed. The coroutine holds isAttacking for its whole run, so only one volley runs at a time.
 * OnAggro seeds every attack's cooldown and the idle-sound timer, which Update then uses to space
 * idle clips.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using System.Collections.Generic;

public class NaziRider : BaseEnemy
{
    public AudioClip[] noCombatSounds;
    public AudioClip[] IdleSounds;
    public AudioClip[] AgroSounds;
    public AudioClip[] AttackSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] deathSounds;
    public AudioClip[] shootSounds;
    public AudioClip[] dodgeSounds;
    private float lastIdleSounds;
    private float lastHurtSound;
    private int currentAttackNumber = -1;
    public ShooterSoldierAi.RangedAttack[] rangedAttacks;
    public AudioSource audioSource;

    public NavMeshAgent TeethyAgent;

    bool isAttacking;



    /// <summary>
    /// Caches the transform and animator, and sets every listed body-part rigidbody kinematic so
    /// physics does not move them from the start.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        tr = transform;
        anim = GetComponentInChildren<Animator>();
        for (int i = 0; i < allBodyparts.Length; i++)
        {
            allBodyparts[i].isKinematic = true;
        }
    }

    public override void Damage(float amount)
    {
        base.Damage(amount);
    }

    public override void Death()
    {
        // Checked before base.Death, so the isDead test still sees the living state; a repeated
        // Death call or a headless death plays no clip.
        if (!isDead && deathSounds.Length > 0 && haveHead)
        {
            audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
        }
        base.Death();

        // Unparented after dying, so the body no longer follows whatever it was attached to.
        tr.parent = null;
    }



    public override void FightBehaviour()
    {
        base.FightBehaviour();

        if (CanSeePlayer() && !isAttacking)
        {
            // Only rangedAttacks[0] is ever launched here, so the array needs at least one entry.
            // The next allowed time is now plus attackCooldown plus -0.5 to 1.5 s, counted from
            // launch rather than from the end of the volley: a cooldown of 3 gives 2.5 to 4.5 s.
            if (Time.time > rangedAttacks[0].lastAttack)
            {
                StartCoroutine(AttackRoutine(rangedAttacks[0]));
                rangedAttacks[0].lastAttack = Time.time + rangedAttacks[0].attackCooldown + Random.Range(-0.5f, 1.5f);
                currentAttackNumber = 0;
            }
       
        }

    }

    public override void Start()
    {
        base.Start();
     
    }

  


    /// <summary>
    /// Runs one volley: trigger, optional spawn effect, a preAnim wait, projectileAmount shots
    /// spaced by cooldownBetweenProjectiles, then postAnim. Death during any wait stops the shots
    /// and leaves isAttacking set, so a dead rider starts no further volley.
    /// </summary>
    private IEnumerator AttackRoutine(ShooterSoldierAi.RangedAttack attack)
    {
        anim.SetTrigger(attack.animationName);
        isAttacking = true;

        if (attack.spawnEffect)
        {
            attack.spawnEffect.Play();
        }

        yield return new WaitForSeconds(attack.preAnim);
        if (!isDead)
        {
           

            for (int i = 0; i < attack.projectileAmount; i++)
            {
                if (isDead)
                {
                    break;
                }

                GameObject newB = Instantiate(attack.projectile, attack.spawnPoint.position, attack.spawnPoint.rotation);
                // Each shot aims 1.3 units above the player's root, then turns by up to ±accuracy
                // degrees on each axis independently; an accuracy of 0 fires straight at that
                // point.
                newB.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1.3f, 0));
                newB.transform.Rotate(Random.Range(-attack.accuracy, attack.accuracy), Random.Range(-attack.accuracy, attack.accuracy), Random.Range(-attack.accuracy, attack.accuracy));
                Rigidbody r = newB.GetComponent<Rigidbody>();
              
                // The projectile reports this enemy's transform as the damage source when it hits
                // the player.
                newB.GetComponent<Projectile>().parent = this;
                // Gravity-driven projectiles get an upward impulse proportional to distance: 10
                // units away with forceKoef 0.5 gives an impulse of 5, so farther shots are lobbed
                // higher.
                if (r && r.useGravity)
                {
                    float force = Vector3.Distance(PlayerScript.instance.tr.position, attack.spawnPoint.position) * forceKoef;
                    r.AddForce(Vector3.up * force, ForceMode.Impulse);
                }

                if (shootSounds.Length > 0)
                {
                    audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
                }
                yield return new WaitForSeconds(attack.cooldownBetweenProjectiles);

            }

            yield return new WaitForSeconds(attack.postAnim);
            if (!isDead)
            {

                isAttacking = false;

                // After a finished volley, every other attack, matched by name, is pushed back 0.3
                // to 1 s.
                for (int i = 0; i < rangedAttacks.Length; i++)
                {
                    if (rangedAttacks[i].name != attack.name)
                    {
                        rangedAttacks[i].lastAttack += Random.Range(0.3f, 1f);
                    }
                }
            }

        }
    }

    public float forceKoef = 1;

    public override void Update()
    {
        if (!isDead && !paralyzed)
        {
            //look
            Vector3 pos = new Vector3(PlayerScript.instance.tr.position.x, tr.position.y, PlayerScript.instance.tr.position.z);
            Vector3 dir = tr.InverseTransformDirection(pos - transform.position);
            // The cross product with up turns the local direction a quarter turn, and subtracting
            // 90 degrees from its yaw undoes that, leaving the player's bearing: ahead gives 0,
            // right 90, left -90, behind 180. Direction therefore ranges from -90 to 270.
            Vector3 cross = Vector3.Cross(Vector3.up, dir);
            Quaternion quaternion = Quaternion.LookRotation(cross);
            Vector3 eulerRotation = quaternion.eulerAngles;
            eulerRotation.y -= 90f;
            anim.SetFloat("Direction", eulerRotation.y);

            // Speed follows the agent's actual velocity, not its configured speed.
            anim.SetFloat("Speed", TeethyAgent.velocity.magnitude);
          
            base.Update();
            // The 50% roll is retaken every frame, so once the 5–10 s gap passes a clip plays
            // within a few frames; the gap sets the real spacing.
            if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f)
            {
                lastIdleSounds = Time.time + Random.Range(5f, 10f);
                audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
            }
        }
    }

    public override void OnAggro()
    {
        base.OnAggro();

        for (int i = 0; i < rangedAttacks.Length; i++)
        {
            // On aggro each attack is held off 1 to 1.5 s, so the first volley waits at least 1 s.
            rangedAttacks[i].lastAttack = Time.time + Random.Range(1f, 1.5f);
        }

        if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60f)
        {
            audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
        }
        // The first idle clip comes 5–10 s after aggro, after any aggro clip.
        lastIdleSounds = Time.time + Random.Range(5f, 10f);

    }

   


}
