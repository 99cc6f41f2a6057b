/*
 * Runs a wandering boss enemy that uses a NavMeshAgent for pathing while the transform follows the
 * agent's next position each animator move. While the component is enabled, Update drives the
 * animation from that motion, turns the boss toward the player during casts, runs the current
 * phase and spawns an add every few seconds. In phase 0 the boss walks between waypoints and
 * starts volley, fire and taunt routines on timers; each routine sets isCasting and disables the
 * agent until it ends. Damage may double the hit and drop pickups, and three health bands each
 * send the boss into a 25-second phase 1 where the model hides and a rotating laser shows. BossAct
 * starts the fight by setting the first attack timers and enabling the component.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class DemonBoss : BaseEnemy
{
	public float rotationSpeed = 200;
	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;

	public float maxHealth;
	public int currentPhase = 0;

    /// <summary>
    /// Like lastFire, lastTaunt, lastHurtSound and lastAddSpawn, this holds the next Time.time at
    /// which the action may run, not the time it last ran.
    /// </summary>
    private float lastIdleSounds;
	private float lastRotAngle;
    private int currentWanderingPos = 0;
    public Transform[] wanderingPositions;
    private float lastFire = 0;
    private float lastTaunt;
    private bool isCasting = false;
	public Transform projSpawnPos;

	public AudioClip[] shootSounds;
	public AudioClip[] taunts;
	public AudioClip[] hurtSounds;
	public AudioClip[] transitionPhrases;
	public AudioClip deathSound;
	public AudioSource audioSource;

    /// <summary>
    /// Set while WaitOnPosition runs, so that only one wait coroutine is started per waypoint.
    /// </summary>
    bool waiting = false;

	float lastAddSpawn = 0;

	public GameObject projectilePrefab;
	public GameObject firePrefab;
	public GameObject addPrefab;

	public Transform[] laserPositions;
	public Transform[] addSpawnPositions;

	public GameObject demonModel;
    public GameObject bloodEffect;

    private float lastHurtSound;
    public Rumble4Manager levelManager;

    public GameObject rotatingLaser;

	/// <summary>
	/// Counts the health bands already used for a phase change, from 0 to 3; each band below can
	/// fire only when the counter matches its index.
	/// </summary>
	private int transToPhase2 = 0;

	public GameObject teleportIn;
	public GameObject teleportExit;

	/// <summary>
	/// Time.time at which phase 1 ends and Phase2Behaviour returns the boss to phase 0.
	/// </summary>
	float startPhase = 0;

	public override void Awake ()
	{
		base.Awake ();

		tr = transform;
		_agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();

		// The agent plans the path but leaves the transform alone; OnAnimatorMove copies
		// nextPosition onto it instead.
		_agent.updatePosition = false;

		for(int i = 0; i < allBodyparts.Length; i++){
			allBodyparts[i].isKinematic = true;
		}

		lastRotAngle = tr.rotation.eulerAngles.y;

        // Taken from the starting health, so the phase bands and the boss health bar are ratios of
        // this value.
        maxHealth = health;
	}
	
	public void BossAwake(){
		lastIdleSounds = Time.time + 25;
		StartCoroutine(AwakeProcess());
	}

	IEnumerator AwakeProcess(){
		anim.SetTrigger("Awake");
		yield return new WaitForSeconds(0.5f);
	}
	
	void UpdateRotation()
	{
		
		// Yaw change since the last call is reduced to -1, 0 or 1, and changes under 0.3 degrees
		// count as 0 so small jitter does not play turn animations.
		float newRot = tr.rotation.eulerAngles.y - lastRotAngle;
		if(Mathf.Abs(newRot) < 0.3f){
			newRot = 0;
		}
		else if(newRot > 0f){
			newRot = 1f;
		}
		else newRot = -1f;
		
		lastRotAngle = tr.rotation.eulerAngles.y;
		anim.SetFloat("rotation", newRot);		
	}    

	void UpdateAnimation ()
	{
		
		if(isCasting) return;
		
		// The gap between where the agent wants to be and where the transform is serves as this
		// frame's movement.
		Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;
		// Map 'worldDeltaPosition' to local space
		float dx = Vector3.Dot (transform.right, worldDeltaPosition);
		float dy = Vector3.Dot (transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2 (dx, dy);
		// Low-pass filter the deltaMove
		float smooth = Mathf.Min(1.0f, Time.deltaTime/0.15f);
		smoothDeltaPosition = Vector2.Lerp (smoothDeltaPosition, deltaPosition, smooth);
		// Update velocity if delta time is safe
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;
		// Walking plays only above 0.5 units per second and while the target is farther than the
		// agent radius, which stops foot-shuffling at the waypoint.
		bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;
		
		// Update animation parameters
		
		anim.SetBool("move", shouldMove);
		
		anim.SetFloat ("Direction", velocity.x);
		anim.SetFloat ("Speed", velocity.y); 
	}
	
	void OnAnimatorMove ()
	{
		// Update position based on animation movement using navigation surface height
		tr.position = _agent.nextPosition;
	}

    public override void Update()
    {
		if(isDead) return;

		UpdateAnimation();
		

		if(isCasting){
			// Turning uses yaw only, at rotationSpeed degrees per second; with 200 at 60 fps that
			// is about 3.3 degrees a frame.
			Quaternion newRot = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
			newRot.eulerAngles = new Vector3(0, newRot.eulerAngles.y, 0);
			tr.rotation = Quaternion.RotateTowards(tr.rotation, newRot, rotationSpeed * Time.deltaTime);
		}
		
		switch(currentPhase){
			case 0:
				Phase1Behaviour();
			break;
			case 1:
				Phase2Behaviour();
			break;
		}
		
		// lastAddSpawn starts at 0, so the first add comes on the first enabled frame; the effect
		// appears at once and the enemy appears 1.5 seconds later through SpawnAdd.
		if(Time.time > lastAddSpawn){
			Vector3 pos = addSpawnPositions[Random.Range(0, addSpawnPositions.Length)].position;
			Instantiate(LevelManagerBase.instance.spawnEffect, pos, Quaternion.identity);
			StartCoroutine(SpawnAdd(pos));
			lastAddSpawn = Time.time + Random.Range(4.5f, 6.5f);			
		}
    }
	
	IEnumerator SpawnAdd(Vector3 pos){
		yield return new WaitForSeconds(1.5f);
		GameObject newEnemy = Instantiate(addPrefab, pos, Quaternion.identity);
		BaseEnemy be = newEnemy.GetComponent<BaseEnemy>();
		be.SpawnDelay();
		be.OnAggro();
	}

	public IEnumerator BossAct(){
		yield return new WaitForSeconds(2.0f);

		// The first volley and fire cast are scheduled relative to the moment the boss becomes
		// active.
		lastAttack = Time.time + Random.Range(6.0f, 8.0f);
		lastFire = Time.time + Random.Range(5f, 9f);
		enabled = true;
	}

	private void Phase1Behaviour(){
		// While a cast runs, neither movement nor timers advance, so a new attack cannot start on
		// top of the current one.
		if(isCasting) return;
		
        if(Vector3.Distance(tr.position, wanderingPositions[currentWanderingPos].position)  > 0.1f)
        {
            _agent.SetDestination(wanderingPositions[currentWanderingPos].position);
        }
        else if(!waiting)
		{
			StartCoroutine(WaitOnPosition());
		}

        if(Time.time > lastAttack)
        {
            lastAttack = Time.time + Random.Range(10f, 15f);
            StartCoroutine(Attack());
        }
		if(Time.time > lastFire)
		{
			lastFire = Time.time + Random.Range(4f, 7f);
			StartCoroutine(FireUnderPlayer());
		}
		if(Time.time > lastTaunt)
		{
			lastTaunt = Time.time + Random.Range(8f, 12f);
			audioSource.PlayOneShot(taunts[Random.Range(0, taunts.Length)]);
		}
	}

	IEnumerator Attack()
	{
		anim.SetTrigger("Attack");
        isCasting = true;
        _agent.enabled = false;
		yield return new WaitForSeconds(0.7f);
		// After a 0.7 second wind-up, five shots go out 0.25 seconds apart, then 1 second of
		// recovery follows, about 2.95 seconds in all.
		for(int i = 0; i < 5; i++){
			yield return new WaitForSeconds(0.25f);
			GameObject newB = Instantiate(projectilePrefab, projSpawnPos.position, projSpawnPos.rotation) as GameObject;
			newB.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1, 0));
			// Adds up to half a degree of random spread on each axis.
			newB.transform.Rotate(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
			Rigidbody r = newB.GetComponent<Rigidbody>();
			newB.GetComponent<Projectile>().parent = this;
			if(r && r.useGravity){
				// Projectiles that use gravity get an upward push scaled by range: a player 10
				// units away gives an impulse of 3.17.
				float f = Vector3.Distance(PlayerScript.instance.tr.position, projSpawnPos.position) * 0.317f;
				r.AddForce(Vector3.up * f, ForceMode.Impulse);
			}
			if(shootSounds.Length > 0){
				audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
			}
		}
		yield return new WaitForSeconds(1.0f);
		_agent.enabled = true;
        isCasting = false;
    }
	
	IEnumerator FireUnderPlayer(){
		isCasting = true;
        _agent.enabled = false;
		anim.SetTrigger("Cast");
		yield return new WaitForSeconds(1.3f);
		// The fire lands where the player stood 1.3 seconds into the cast, and its collider turns
		// on only a second later, which leaves time to move away.
		GameObject torn = Instantiate(firePrefab, PlayerScript.instance.tr.position, Quaternion.identity) as GameObject;

		yield return new WaitForSeconds(1.0f);
		torn.GetComponent<Collider>().enabled = true;
		_agent.enabled = true;
        isCasting = false;
    }
    
    IEnumerator WaitOnPosition()
    {
        waiting = true;

        yield return new WaitForSeconds(Random.Range(3f, 6f));

        currentWanderingPos++;

        // Mathf.Repeat wraps the index: with four waypoints, 3 becomes 4 and then 0.
        currentWanderingPos = (int) Mathf.Repeat(currentWanderingPos, wanderingPositions.Length);
        waiting = false;
    }
	
	private void Phase2Behaviour(){
		// Phase 1 does nothing but wait; when startPhase passes, the model returns, the laser
		// hides and phase 0 resumes.
		if(Time.time > startPhase){
			currentPhase = 0;
			demonModel.SetActive(true);
			rotatingLaser.SetActive(false);
		}		
	}
	
	public override void Damage(float amount){
		// Hits are ignored while the component is disabled, which includes the first 1.7 seconds
		// of each phase change.
		if(!enabled)	return;

		// Weapons 3 and 5 deal double damage, and on the lowest difficulty, when the player is
		// below 75 health, they have a 50% chance to drop three health packs.
		if(PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 3
			|| PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 5){
				if(Random.Range(0.0f, 100.0f) < 50 && PlayerScript.instance.m_Player.Health.Get() < 75 && LevelManagerBase.instance.currentDifficulty == 0){
					for(int i = 0; i < 3; i++){
						Vector3 targetPos = tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
						GameObject healthPack = Instantiate(LevelManagerBase.instance.healthDrop, tr.position + new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
						StartCoroutine(LevelManagerBase.instance.DropAnimation(healthPack.transform, targetPos));
					}
				}

				amount *= 2f;

				int amountDrop = 2;

				//drops ammo
				List<int> weaponIDs = new List<int>();
				for(int i = 0; i < PlayerScript.instance.weapons.Length; i++){
					if(PlayerScript.instance.weapons[i].have == true){
						// Casts to float so the ammo ratio does not become 0 through integer
						// division.
						float amountLeft = ((float)PlayerScript.instance.weapons[i].ammoTotal / (float)PlayerScript.instance.weapons[i].maxAmmo);

						// A weapon is added once below 60% ammo, twice below 50% and three times
						// below 25%, which weights the random pick; one weapon at 30% and one at
						// 10% give odds of 2/5 and 3/5. Below 25% the drop count is also rerolled
						// to between 1 and 3.
						if(amountLeft < 0.6f){
							weaponIDs.Add(i);

							if(amountLeft < 0.5f){
								weaponIDs.Add(i);
							}

							if(amountLeft < 0.25f){
								weaponIDs.Add(i);
								amountDrop = Random.Range(1, 4);
							}
						}
					}
				}

				if(weaponIDs.Count > 0){
					for(int i = 0; i < amountDrop; i++){
						Vector3 targetPos = tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
						GameObject newAmmo = Instantiate(LevelManagerBase.instance.ammoDrop[weaponIDs[Random.Range(0, weaponIDs.Count)]], tr.position + new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
						StartCoroutine(LevelManagerBase.instance.DropAnimation(newAmmo.transform, targetPos));
					}
				}
		}
		
		base.Damage(amount);

		// The bands are 77-83%, 45-52% and 20-27% of maxHealth and apply in order. A hit that
		// lands outside the current band leaves the counter where it is.
		if(((health >= 0.77f * maxHealth && health <= 0.83f * maxHealth && transToPhase2 == 0) ||
		    (health >= maxHealth * 0.45f && health <= maxHealth * 0.52f && transToPhase2 == 1) ||
			(health >= maxHealth * 0.20f && health <= maxHealth * 0.27f && transToPhase2 == 2)) && currentPhase == 0){
				
			audioSource.PlayOneShot(transitionPhrases[Random.Range(0, transitionPhrases.Length)]);
			
			transToPhase2++;
			
			anim.SetTrigger("Cast");
			currentPhase = 1;
				
			startPhase = Time.time + 25;

			// Disabling stops Update until Disappear turns it back on.
			enabled = false;
				
			StartCoroutine(Disappear());					
		}
		else if(Time.time > lastHurtSound){
			audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
			lastHurtSound = Time.time + 3f;
		}
		
		InterfaceController.instance.bossHealth.value = health / maxHealth;
	}
	
	public override void Death(){
		
		audioSource.PlayOneShot(deathSound);
		
		anim.SetTrigger("Death");
		isDead = true;
		enabled = false;
		
		levelManager.BossDied();
		
		// The boss's death also kills every living MeleeSoldierAi in the scene.
		MeleeSoldierAi[] enemies = Object.FindObjectsOfType(typeof(MeleeSoldierAi)) as MeleeSoldierAi[];
		for(int i = 0; i < enemies.Length; i++){
			if(!enemies[i].isDead){
				enemies[i].Death();
			}
		}
	}
	
	IEnumerator Disappear(){
		
		Instantiate(teleportIn, tr.position, Quaternion.identity);		
		
		// The model hides 1.7 seconds after the teleport effect, the component is enabled again,
		// and the laser appears one second after that.
		yield return new WaitForSeconds(1.7f);
		
		demonModel.SetActive(false);
		
		enabled = true;
		
		yield return new WaitForSeconds(1.0f);
		
		rotatingLaser.SetActive(true);				
	}	
}
