/*
 * Drives a two-phase boss on top of BaseEnemy: it stays disabled until BossAwake plays a glowing
 * intro, then Update picks actions each frame and runs each one as a coroutine. In phase 0 it
 * chases the player with its NavMeshAgent, attacks in melee up close, fires a short forward laser
 * from range and teleports beside a distant player. In phase 1, entered from Damage at 800 health,
 * it walks to centerPoint and alternates a chest volley with a spinning laser. Cooldown timestamps
 * and action flags are shared by Update, the coroutines and Damage, so actions do not overlap.
 */
using UnityEngine;
using System.Collections;
using System;

public class ElementalBoss : BaseEnemy
{
    public Collider colliderC;
    /// <summary>
    /// Deadline of the running light fade; LightUp and LightDown both write and read it, so
    /// starting one resets the other's end time.
    /// </summary>
    float endTime;

    public Light internalLight;
    /// <summary>
    /// Emission level passed through LinearToGammaSpace into the material's _EmissionColor; 0.01 is
    /// both the start and the floor LightDown returns to.
    /// </summary>
    float currentEmission = 0.01f;    

    /// <summary>
    /// 0 while chasing and fighting close; Damage sets it to 1, and nothing in this class sets it
    /// back.
    /// </summary>
    public int currentPhase;
    /// <summary>
    /// Time.time values before which each action may not start; actions push each other's values
    /// with Mathf.Max, so one action never shortens another's wait.
    /// </summary>
    float lastLaser;
    float lastMelee;
    float lastTeleport;

    /// <summary>
    /// Each is set while its action coroutine runs; Update and Damage read them to keep actions
    /// from starting on top of one another.
    /// </summary>
    public bool isFiringLaser;
    public bool isMeleeAttacking;
    public bool isTeleporting;

    public Material golemMaterial;

    public GameObject chestEffect;

    public AudioSource elementalAudio;
    public AudioSource balstAudio;
    public AudioClip[] idleSounds;
    public AudioClip[] meleeSounds;
    public AudioClip[] dmageSounds;
    public AudioClip agroSound;
    public AudioClip teleportSound;
    public AudioClip shootSound;
    float lastIdleSound;

    public GameObject ballProjectile;
    float lastBalShoot;
    /// <summary>
    /// Upward impulse per unit of distance for gravity-affected projectiles; at 10 units the
    /// default gives an impulse of 3.17.
    /// </summary>
    public float rangeKoef = 0.317f;

    public Transform centerPoint;

    public GameObject meleeAttackCollider;
    public ParticleSystem meleeBlastEffect;
    public GameObject endTeleportEffect;

    public GameObject laserGo;
    public GameObject laserImpactGo;
    public LineRenderer laserRenderer;
    float rotateLaserTime;
    public GameObject damageEffect;

    /// <summary>
    /// True during the one-second stagger from Hit; phase-0 Update returns early while it is set.
    /// </summary>
    bool isHit;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Sets the glow to its dimmest and disables the component, so Update does not run before the
    /// BossAwake intro ends.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        currentEmission = 0.01f;
        Color baseColor = Color.white; //Replace this with whatever you want for your base color at emission level '1'
        Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);
        golemMaterial.SetColor("_EmissionColor", finalColor);
        this.enabled = false;
    }

    /// <summary>
    /// Starts the intro; the first laser may come 8 seconds and the first teleport 15 to 20 seconds
    /// from now, both counted before the 5-second intro finishes.
    /// </summary>
    public void BossAwake()
    {
        anim.SetTrigger("Awake");
        lastTeleport = Time.time + UnityEngine.Random.Range(15f, 20f);
        lastLaser = Time.time + 8f;
        StartCoroutine(AwakeProcess());        
    }

    /// <summary>
    /// Intro timeline: at 1.5 s the glow starts rising and the aggro sound plays; at 5 s colliderC
    /// and Update turn on.
    /// </summary>
    IEnumerator AwakeProcess()
    {
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(LightUp());
        elementalAudio.PlayOneShot(agroSound);
        lastIdleSound = Time.time + UnityEngine.Random.Range(6f, 12f);
        yield return new WaitForSeconds(3.5f);
        colliderC.enabled = true;
        this.enabled = true;
    }

    IEnumerator LightUp()
    {
        endTime = Time.time + 2.5f;
        while(Time.time < endTime)
        {
            yield return new WaitForFixedUpdate();
            // Adds about 0.25 per second for 2.5 seconds, so from 0.01 the emission ends near
            // 0.64; the light gains 1 per second up to an intensity of 2.
            currentEmission = Mathf.Min(currentEmission + 0.25f * Time.deltaTime, 1f);
            Color baseColor = Color.white; //Replace this with whatever you want for your base color at emission level '1'
            Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);
            golemMaterial.SetColor("_EmissionColor", finalColor);
            internalLight.intensity = Mathf.Min(internalLight.intensity + 1f * Time.deltaTime, 2);
        }
    }

    /// <summary>
    /// Only starts and steers between actions; the actions themselves run as coroutines. In phase 1
    /// it acts only while the boss stands within 0.25 of centerPoint.
    /// </summary>
    public override void Update()
    {
        if (currentPhase == 0)
        {
            // A stagger from Hit freezes every phase-0 decision, turning included.
            if (isHit) { return; }
            if (!isFiringLaser)
            {
                // The laser only fires at a player farther than 6 units, leaving close range to
                // melee; the return skips chasing for this frame.
                if (Time.time > lastLaser && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > 6f && !isMeleeAttacking && !isTeleporting)
                {
                    _agent.Stop();
                    if (!isFiringLaser)
                    {
                        lastLaser = Time.time + 8f;
                        StartCoroutine(FireLaserSingle());
                    }
                    return;
                }

                // Beyond 4.5 units the agent chases, with its target refreshed every frame the
                // boss is not mid-swing.
                if (Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > 4.5f)
                {
                    if (!isMeleeAttacking)
                    {
                        _agent.SetDestination(PlayerScript.instance.tr.position);
                        _agent.Resume();

                        // Teleport is only used on a player more than 8 units away.
                        if (Time.time > lastTeleport && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > 8f && !isTeleporting)
                        {
                            lastTeleport = Time.time + UnityEngine.Random.Range(15f, 20f);
                            StartCoroutine(Teleport());
                        }
                    }
                }
                else
                {
                    // Inside 4.5 units the boss stands still and turns toward the player on the
                    // horizontal plane at up to 140 degrees per second.
                    _agent.Stop();

                    if (!isMeleeAttacking)
                    {
                        Quaternion look = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
                        look.eulerAngles = new Vector3(0f, look.eulerAngles.y, 0f);
                        tr.rotation = Quaternion.RotateTowards(tr.rotation, look, 140f * Time.deltaTime);
                    }


                    // A melee may start every 2.5 seconds in range; a swing lasts 2.1 seconds, so
                    // each ends before the next can begin.
                    if (Time.time > lastMelee)
                    {
                        lastMelee = Time.time + 2.5f;
                        StartCoroutine(MeleeAttack());
                    }
                }

                // Idle sounds play 6 to 12 seconds apart; the intro and each melee also push this
                // time back.
                if (Time.time > lastIdleSound)
                {
                    elementalAudio.PlayOneShot(idleSounds[UnityEngine.Random.Range(0, idleSounds.Length)]);
                    lastIdleSound = Time.time + UnityEngine.Random.Range(6f, 12f);
                }
            }
            else
            {
                // While the single laser fires, the boss turns at only 10 degrees per second, so
                // the beam follows the player slowly.
                Quaternion look = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
                look.eulerAngles = new Vector3(0f, look.eulerAngles.y, 0f);
                tr.rotation = Quaternion.RotateTowards(tr.rotation, look, 10f * Time.deltaTime);
            }            
        }
        else
        {
            // Phase 1 waits until the agent has brought the boss to centerPoint; elsewhere this
            // branch does nothing.
            if (Vector3.Distance(centerPoint.position, tr.position) < 0.25f)
            {
                // The chest closes during the spinning laser and opens again for the volley.
                if (isFiringLaser)
                {
                    anim.SetBool("isOpen", false);
                    chestEffect.SetActive(false);
                }
                else
                {                    
                    // Spinning lasers start 20 to 24 seconds apart; the first comes no sooner than
                    // 10 seconds after the phase change.
                    if (Time.time > lastLaser)
                    {
                        lastLaser = Time.time + UnityEngine.Random.Range(20f, 24f);
                        StartCoroutine(FireLaserRotate());
                    }

                    anim.SetBool("isOpen", true);
                    chestEffect.SetActive(true);
                    // One projectile every 0.25 seconds, four per second.
                    if (Time.time > lastBalShoot)
                    {
                        lastBalShoot = Time.time + 0.25f;
                        elementalAudio.PlayOneShot(shootSound);
                        GameObject temp = Instantiate(ballProjectile, chestEffect.transform.position, chestEffect.transform.rotation);
                        // Aims 1 unit above the player's origin, then adds up to 3 degrees of
                        // random turn on each axis as spread.
                        temp.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1f, 0));
                        temp.transform.Rotate(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f));
                        Rigidbody tempRB = temp.GetComponent<Rigidbody>();
                        temp.GetComponent<Projectile>().parent = this;
                        // Only gravity-affected projectiles get lift, scaled by distance so that
                        // farther shots are thrown higher.
                        if (tempRB && tempRB.useGravity)
                        {
                            float kof = Vector3.Distance(PlayerScript.instance.tr.position, chestEffect.transform.position) * rangeKoef;
                            tempRB.AddForce(Vector3.up * kof, ForceMode.Impulse);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swing timeline: 0.6 s wind-up, 1 s with meleeAttackCollider active, 0.5 s recovery, 2.1 s in
    /// all.
    /// </summary>
    IEnumerator MeleeAttack()
    {
        elementalAudio.PlayOneShot(meleeSounds[UnityEngine.Random.Range(0, meleeSounds.Length)]);
        lastIdleSound = Time.time + UnityEngine.Random.Range(6f, 12f);
        isMeleeAttacking = true;
        anim.SetTrigger("MeleeAttack");
        // Random.Range with int bounds excludes the top, so the animator parameter gets 0, 1 or 2.
        anim.SetInteger("random", UnityEngine.Random.Range(0, 3));

        yield return new WaitForSeconds(0.6f);
        // Death during the wind-up ends the swing before the hit collider turns on.
        if (isDead)
        {
            yield break;
        }
        meleeAttackCollider.SetActive(true);
        balstAudio.Play();
        meleeBlastEffect.Play();
        yield return new WaitForSeconds(1f);
        meleeAttackCollider.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        isMeleeAttacking = false;
        // No laser can start within 3 seconds after a swing.
        lastLaser = Mathf.Max(lastLaser, Time.time + 3f);
        // Damage does not resume the agent while an action runs, so in phase 1 each ending action
        // sends it back to centerPoint.
        if (currentPhase == 1)
        {
            _agent.SetDestination(centerPoint.position);
            _agent.Resume();
        }
    }

    /// <summary>
    /// Teleport timeline: the departure effect at 0.5 s, the jump at 0.75 s, the end at 1.5 s;
    /// laser and melee are held off past that.
    /// </summary>
    IEnumerator Teleport()
    {
        elementalAudio.PlayOneShot(teleportSound);
        lastLaser = Mathf.Max(lastLaser, Time.time + 3f);
        lastMelee = Mathf.Max(lastMelee, Time.time + 2.6f);
        isTeleporting = true;
        anim.SetTrigger("Teleport");
        chestEffect.SetActive(true);


        yield return new WaitForSeconds(0.5f);
        Instantiate(endTeleportEffect, tr.position + new Vector3(0f, 2f, 0f), Quaternion.identity);
      
        yield return new WaitForSeconds(0.25f);

        // Lands up to 5 units from the player along x and along z, at the player's height.
        tr.position = PlayerScript.instance.tr.position + new Vector3(UnityEngine.Random.Range(-5f, 5f), 0f, UnityEngine.Random.Range(-5f, 5f));

        yield return new WaitForSeconds(0.75f);
        isTeleporting = false;
        Quaternion rot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
        rot.eulerAngles = new Vector3(0f, rot.eulerAngles.y, 0f);
        // A 360-degree step is larger than any angle between two rotations, so this snaps straight
        // to facing the player.
        tr.rotation = Quaternion.RotateTowards(tr.rotation, rot, 360f);
        chestEffect.SetActive(false);
        if (currentPhase == 1)
        {
            _agent.SetDestination(centerPoint.position);
            _agent.Resume();
        }
    }

    /// <summary>
    /// Single-laser timeline: 0.5 s wind-up, the beam samples, then 0.25 s before the beam hides
    /// and 0.5 s more before other actions may follow.
    /// </summary>
    IEnumerator FireLaserSingle()
    {
        elementalAudio.PlayOneShot(meleeSounds[UnityEngine.Random.Range(0, meleeSounds.Length)]);
        isFiringLaser = true;
        anim.SetBool("isShootingLaser", true);
        yield return new WaitForSeconds(0.5f);
        if (isDead)
        {
            yield break;
        }
        laserGo.SetActive(true);
        // Five beam samples 0.1 s apart. Each sample that hits the player deals 7 damage, up to 35
        // in total; death ends them.
        for (int i = 0; i < 5 && !isDead; i++)
        {
            Vector3 endTarget = tr.position + tr.forward * 10f;
            RaycastHit hit;
            // The ray runs from the laser origin along the boss's forward direction for up to 100
            // units; on a miss the beam is drawn only 10 units ahead.
            if (Physics.Raycast(laserGo.transform.position, endTarget - tr.position, out hit, 100f))
            {
                laserRenderer.SetPosition(0, laserGo.transform.position);
                laserRenderer.SetPosition(1, hit.point);
                if (hit.collider.CompareTag("Player"))
                {                    
                    PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(7f, tr, vp_DamageInfo.DamageType.Unknown),
                        SendMessageOptions.DontRequireReceiver);
                }
                
                laserImpactGo.transform.position = hit.point;
            }
            else
            {
                laserRenderer.SetPosition(0, laserGo.transform.position);
                laserRenderer.SetPosition(1, endTarget);                
                laserImpactGo.transform.position = endTarget;
            }
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.25f);
        laserGo.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        isFiringLaser = false;
        anim.SetBool("isShootingLaser", false);
        // After the laser, a teleport waits at least 2 seconds and a melee at least 1.5 seconds.
        lastTeleport = Mathf.Max(lastTeleport, Time.time + 2f);
        lastMelee = Mathf.Max(lastMelee, Time.time + 1.5f);
        if (currentPhase == 1)
        {
            _agent.SetDestination(centerPoint.position);
            _agent.Resume();
        }
    }

    /// <summary>
    /// Spinning-laser timeline: 1.5 s before the animation, 0.5 s more before the beam, then 8 to
    /// 12 s of spinning.
    /// </summary>
    IEnumerator FireLaserRotate()
    {
        isFiringLaser = true;
        yield return new WaitForSeconds(1.5f);

        anim.SetBool("isShootingLaser", true);
        yield return new WaitForSeconds(0.5f);

        rotateLaserTime = Time.time + UnityEngine.Random.Range(8f, 12f);
        laserGo.SetActive(true);
        // Samples once per physics step, 7 damage per sample that hits, so time spent in the beam
        // sets the damage.
        while(Time.time < rotateLaserTime && !isDead)
        {
            Vector3 endTarget = tr.position + tr.forward * 10f;
            RaycastHit hit;
            if (Physics.Raycast(laserGo.transform.position, endTarget - tr.position, out hit, 100f))
            {
                laserRenderer.SetPosition(0, laserGo.transform.position);
                laserRenderer.SetPosition(1, hit.point);

                if (hit.collider.CompareTag("Player"))
                {
                    PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(7f, tr, vp_DamageInfo.DamageType.Unknown),
                        SendMessageOptions.DontRequireReceiver);
                }

                laserImpactGo.transform.position = hit.point;
            }
            else
            {
                laserRenderer.SetPosition(0, laserGo.transform.position);
                laserRenderer.SetPosition(1, endTarget);
                laserImpactGo.transform.position = endTarget;
            }
            // Turns 135 degrees per second: an 8-second sweep makes three full turns and a
            // 12-second one four and a half.
            tr.Rotate(new Vector3(0f, 135f * Time.deltaTime, 0f));
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(0.25f);
        laserGo.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        isFiringLaser = false;
        anim.SetBool("isShootingLaser", false);
        // The volley resumes 1.25 seconds after the beam ends.
        lastBalShoot = Time.time + 1.25f;
    }

    /// <summary>
    /// Adjusts the hit, passes it to base.Damage, then reads the resulting health for the stagger,
    /// the phase change and the boss bar.
    /// </summary>
    public override void Damage(float amount)
    {
        int effectValue = 1;
        // With the player's current weapon ID at 3, damage doubles, the damage effects double and
        // ammo pickups may drop.
        if (PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 3)
        {
            amount *= 2f;
            effectValue = 2;
            int r = 1;
            System.Collections.Generic.List<int> notFullAmmoWeapons = new System.Collections.Generic.List<int>();

            int count = PlayerScript.instance.weapons.Length;

            // Each owned weapon below 60% ammo enters the list once, below 30% twice and below 10%
            // three times. Example: weapons at 5% and 50% give four entries, three of them the
            // first weapon, a 3-in-4 chance for it on each drop.
            for (int i = 0; i < count; i++)
            {
                if(PlayerScript.instance.weapons[i].have)
                {
                    float fillValue = (float)PlayerScript.instance.weapons[i].ammoTotal / (float)PlayerScript.instance.weapons[i].maxAmmo;
                    if (fillValue < 0.6f)
                    {
                        notFullAmmoWeapons.Add(i);
                        if (fillValue < 0.3f)
                        {
                            notFullAmmoWeapons.Add(i);

                        }
                        if (fillValue < 0.1f)
                        {
                            notFullAmmoWeapons.Add(i);
                            // Any weapon below 10% sets the drop count to a random 1 to 3,
                            // otherwise one pickup drops; with several such weapons the last roll
                            // stands.
                            r = UnityEngine.Random.Range(1, 4);
                        }
                    }
                } 
            }
            if (notFullAmmoWeapons.Count > 0)
            {
                for (int i = 0; i < r; i++)
                {
                    Vector3 dropEndPos = tr.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0.5f, UnityEngine.Random.Range(-1f, 1f));
                    // The list entry indexes ammoDrop; each pickup spawns 1 unit above the boss
                    // and is animated to a point up to 1 unit off along x and z.
                    GameObject temp = (GameObject)Instantiate(LevelManagerBase.instance.ammoDrop[notFullAmmoWeapons[UnityEngine.Random.Range(0, notFullAmmoWeapons.Count)]],
                        tr.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
                    StartCoroutine(LevelManagerBase.instance.DropAnimation(temp.transform, dropEndPos));
                }
            }
        }

        base.Damage(amount);
        // Only in phase 0, and only between actions, does a hit stagger the boss.
        if (PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 3 && currentPhase == 0 
            && !isMeleeAttacking && !isFiringLaser && !isTeleporting)
        {
             
            HeavyHitReaction(LimbType.upperBody);
            elementalAudio.PlayOneShot(dmageSounds[UnityEngine.Random.Range(0, dmageSounds.Length)]);
        }

        // Stopping distance 0 lets the agent reach the 0.25-unit zone around centerPoint that
        // phase-1 Update waits for.
        if (health <= 800 && currentPhase == 0)
        {
            currentPhase = 1;
            lastLaser = Time.time + 10f;
            _agent.stoppingDistance = 0f;
            _agent.speed = 6f;
            _agent.SetDestination(centerPoint.position);
            // A running action resumes the agent when it ends; between actions it starts now.
            if (!isMeleeAttacking && !isFiringLaser && !isTeleporting && !isHit)
            {
                _agent.Resume();
            }
        }
        // The bar shows health over 1600, so 800 health fills it halfway.
        InterfaceController.instance.bossHealth.value = health / 1600f;
        // The bound re-rolls Random.Range on every pass: with effectValue 1 one or two effects
        // spawn, with 2 between two and four.
        for (int i = 0; i < UnityEngine.Random.Range(1, 3) * effectValue; i++)
        {
            Instantiate(damageEffect, tr.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(1.5f, 2.5f), UnityEngine.Random.Range(-1f, 1f)), Quaternion.identity);
        }
    }

    /// <summary>
    /// Disabling the component stops Update but not running coroutines; the laser loops and the
    /// melee wind-up check isDead to end early.
    /// </summary>
    public override void Death()
    {
        anim.SetBool("isDead", true);
        this.enabled = false;
        chestEffect.SetActive(false);
        laserGo.SetActive(false);
        StartCoroutine(LightDown());
        isDead = true;
        colliderC.enabled = false;
        // DontRequireReceiver means the message does not fail if nothing on the level object
        // handles BossDied.
        LevelManagerBase.instance.SendMessage("BossDied", SendMessageOptions.DontRequireReceiver);
        InterfaceController.instance.bossHealth.value = 0f;
    }

    /// <summary>
    /// Reverse of LightUp: over 2.5 seconds the emission falls 0.25 per second down to 0.01, and
    /// the light falls 1 per second down to 0.
    /// </summary>
    IEnumerator LightDown()
    {
        endTime = Time.time + 2.5f;
        while (Time.time < endTime)
        {
            yield return new WaitForFixedUpdate();
            currentEmission = Mathf.Max(currentEmission - 0.25f * Time.deltaTime, 0.01f);
            Color baseColor = Color.white; //Replace this with whatever you want for your base color at emission level '1'
            Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);
            golemMaterial.SetColor("_EmissionColor", finalColor);
            internalLight.intensity = Mathf.Max(internalLight.intensity - 1f * Time.deltaTime, 0);
        }
    }

    public override void EndJump()
    {
        base.EndJump();
    }

    /// <summary>
    /// This and the other empty overrides do not call base, so these reactions do nothing on the
    /// boss.
    /// </summary>
    public override void DecapitateReaction(LimbType type)
    {

    }

    /// <summary>
    /// Heavy hits become the one-second Hit stagger.
    /// </summary>
    public override void HeavyHitReaction(LimbType type)
    {
        StartCoroutine(Hit());
    }

    /// <summary>
    /// Stops the agent and blocks phase-0 Update for 1 second, then resumes the agent; if phase 1
    /// began in the meantime, the agent is already aimed at centerPoint.
    /// </summary>
    IEnumerator Hit()
    {
        isHit = true;
        anim.SetTrigger("Damage");
        _agent.Stop();
        yield return new WaitForSeconds(1f);
        isHit = false;
        _agent.Resume();
    }

    public override void OnAggro()
    {

    }

    public override void Subdual(float time)
    {

    }

    public override void SubdualSlow(float time)
    {

    }

    public override void HitReaction(LimbType type)
    {

    }
}
