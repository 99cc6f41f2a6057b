/*
 * Drives a three-stage boss fight. After a 13-second delay the boss turns to face the player,
 * casts eye lasers and fireballs, and summons homing skulls. Falling below 66% health raises a
 * crystal-powered shield that ignores damage until the crystal count reaches zero. Falling below
 * 33% starts a timed transformation into a melee fighter that chases with its NavMeshAgent, dodges
 * sideways and swings its weapon. Update dispatches on currentPhase each frame, while casts,
 * attacks, dodges and transitions run as coroutines sharing flags such as isCasting, isAttacking,
 * isDodging, moveOnPath and invincible.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;

public class TheHermit : BaseEnemy {
	/// <summary>
	/// -1 is dormant and ignores damage, 0 is the ranged stage, 1 the shielded stage and 2 the
	/// melee stage; Update maps 0, 1 and 2 onto Phase1Behaviour, Phase2Behaviour and
	/// Phase3Behaviour.
	/// </summary>
	[Range(-1,2)]public int currentPhase = -1;
	public float dodgeRange = 1.5f;
	public float dodgeTime = 0.96f;
	public float dodgeSpeed = 6.5f;
	private bool moveOnPath = true;
	public GameObject smallSkull;
	/// <summary>
	/// Like the other last* timers, holds the Time.time after which the action may run again, not
	/// when it last ran; starting at 0 means the first check passes at once.
	/// </summary>
	private float lastSmallSkull;
	public GameObject spawnSkullEffect;
	//melee
	public Renderer originalBody;
	public Renderer armoredBody;
	public Renderer sword;
	public GameObject teleportFog;
	/// <summary>
	/// Checked first in Damage, so while true every hit is dropped; set for the transformation and
	/// for each dodge.
	/// </summary>
	private bool invincible;
	public MeleeSoldierAi.MeleeAttack[] meleeAttacks;
	//mage
	public bool isCasting;
	private float lastLaserEyes;
	private float lastBurnBall;
	public GameObject laserEye1;
	public GameObject laserEye2;
	public Transform impactEye1;
	public Transform impactEye2;
	public LineRenderer eyeLaserRenderer1;
	public LineRenderer eyeLaserRenderer2;
	public LayerMask lm;
	private float lastLaserdamage;
	private float lastLaserdamage2;
	public ParticleSystem spellEffect;
	public GameObject fireBall;
	public AudioClip laserAttack;
	public AudioClip burnAttack;
	public AudioClip shieldQuote;
	public AudioClip[] damageSounds;
	//shield
	public GameObject shieldGO;
	/// <summary>
	/// Counted down by DestroyCrystal; the shield drops when it reaches exactly 0.
	/// </summary>
	public int crystalsActive = 4;
	public GameObject[] laserToCrystals;
	public LineRenderer[] laserToCrystalsRenderers;

	public AudioClip[] swingSounds;

	private bool isAttacking;

	public GameObject runningTrail;
	public float rotationSpeed = 240f;
	public AudioClip[] meleeSounds;
	private float lastMeleeSound;
	private float lastRotAngle;

  	private float lastDodge;
  	private bool isDodging;
  	public GameObject teleportEffect;

	public Transform spear;
	public TrailRenderer trail;

	public HermitCrystal[] crystals;
	public GameObject[] rotatingLasers;

	public AudioSource voiceSource;

	/// <summary>
	/// Health as read in Awake, the base for the 66% and 33% thresholds and the health bar
	/// fraction.
	/// </summary>
	private float maxHealth;

	/// <summary>
	/// These two flags make each health threshold fire only once.
	/// </summary>
	private bool shieldActivated;
	private bool meleeActivated;

	public AudioClip deathLaugh;
	public GameObject DeathEffect;

	public override void Awake () {
		base.Awake();
		maxHealth = health;
				// Phase stays -1 for 13 seconds, during which Damage returns early and Update does
				// nothing.
				StartCoroutine(Activation());
	}

	IEnumerator Activation() {
		yield return new WaitForSeconds(13f);
		currentPhase = 0;
		InterfaceController.instance.bossHealth.gameObject.SetActive(true);
	}

	public override void Start () {
		base.Start();
	}

	public override void Update () {
		if(isDead)return;

		switch(currentPhase) {
			case 0:
				Phase1Behaviour();
				break;
			case 1:
				Phase2Behaviour();
				break;
			case 2:
				Phase3Behaviour();
				break;
		}
	}

	void Phase1Behaviour () {
		UpdateRotation();

		if(Time.time > lastLaserEyes && !isCasting) {
			StartCoroutine(LaserEyes());
			// Next cast comes 15 to 25 seconds later.
			lastLaserEyes = Time.time + 20f + Random.Range(-5f, 5f);
			voiceSource.PlayOneShot(laserAttack);
		}
		if(Time.time > lastBurnBall && !isCasting) {
			StartCoroutine(BurnBall());
			lastBurnBall = Time.time + 20f + Random.Range(-5f, 5f);
			voiceSource.PlayOneShot(burnAttack);
		}
		if(Time.time > lastSmallSkull) {
			// Two units above the player and 3 units further along the line from the boss through
			// the player, so skulls appear behind the player as seen from the boss.
			Vector3 sPos = PlayerScript.instance.tr.position + Vector3.up * 2f + (PlayerScript.instance.tr.position - tr.position).normalized * 3f;
			StartCoroutine(SpawnSkull(sPos, 3f));
			// 7 to 12 seconds between skulls here, against 2 to 7 in the shield stage and a fixed
			// 2 in the melee stage.
			lastSmallSkull = Time.time + 8f + Random.Range(-1f, 4f);
		}
	}

	/// <summary>
	/// The spawn effect gives a 1.5 second warning before the homing skull appears at the same
	/// point with the given speed.
	/// </summary>
	IEnumerator SpawnSkull (Vector3 pos, float speed) {
		Instantiate(spawnSkullEffect, pos, Quaternion.identity);
		yield return new WaitForSeconds(1.5f);
		GameObject newS = Instantiate(smallSkull, pos, Quaternion.identity) as GameObject;
		newS.GetComponent<BossHomingEnergy>().speed = speed;
	}

	/// <summary>
	/// Runs while Damage has disabled this component, which stops Update but not coroutines. About
	/// 11.5 seconds of fog, teleport animation and body swap under invincibility follow, then the
	/// boss appears past the player and enabled is set back to true.
	/// </summary>
	IEnumerator StartMelee () {
		invincible = true;
		teleportFog.SetActive(true);
		yield return new WaitForSeconds(1f);
		anim.SetTrigger("CastTeleport");
		yield return new WaitForSeconds(5f);
		tr.localScale = new Vector3(1.6f,1.6f,1.6f);
		originalBody.enabled = false;
		armoredBody.enabled = true;
		sword.enabled = true;
		yield return new WaitForSeconds(5f);
		// Point 2 units past the player on the line from the boss; boss at (0,0,0) and player at
		// (10,0,0) gives (12,0,0), kept at the player's height.
		Vector3 pos = (PlayerScript.instance.tr.position - tr.position).normalized * 2f +  PlayerScript.instance.tr.position;
		pos.y = PlayerScript.instance.tr.position.y;
		Instantiate(spawnSkullEffect, pos, Quaternion.identity);
		yield return new WaitForSeconds(1.5f);
		tr.position = pos;
		tr.LookAt(PlayerScript.instance.tr);
		_agent.enabled = true;
		rotationSpeed = 360f;
		currentPhase = 2;
		anim.SetInteger("Phase", 1);
		enabled = true;
		invincible = false;
	}

	/// <summary>
	/// Each iteration, each eye casts a ray toward 1 unit above the player's position and draws its
	/// beam to the first hit within 100 units on layers lm. It hurts only if that first hit is the
	/// player, so cover blocks it.
	/// </summary>
	IEnumerator LaserEyes () {
		rotationSpeed = 300f;
		isCasting = true;
		anim.SetTrigger("LaserEyes");
		yield return new WaitForSeconds(2.3f);
		laserEye1.SetActive(true);
		laserEye2.SetActive(true);
		// WaitForSeconds(0.01f) resumes no sooner than the next frame, so 400 iterations last
		// about 400 frames, around 6.7 seconds at 60 fps.
		for(int n = 0; n < 400; n++) {
			yield return new WaitForSeconds(0.01f);
      RaycastHit hit;
      // When the ray hits nothing, the beam keeps its positions from the previous iteration.
      if(Physics.Raycast(laserEye1.transform.position, (PlayerScript.instance.tr.position + Vector3.up) - laserEye1.transform.position, out hit, 100, lm)) {
          eyeLaserRenderer1.SetPosition(0, laserEye1.transform.position);
          eyeLaserRenderer1.SetPosition(1, hit.point);
          impactEye1.transform.position = hit.point;

          if(hit.collider.CompareTag("Player")) {
              // Each eye has its own 0.1 second timer, so both eyes together deal up to 20 damage
              // per second.
              if(Time.time > lastLaserdamage) {
                  PlayerScript.instance.SendMessage("Damage", 1f);
                  lastLaserdamage = Time.time + 0.1f;
              }
          }
      }
      RaycastHit hit2;
      if(Physics.Raycast(laserEye2.transform.position, (PlayerScript.instance.tr.position + Vector3.up) - laserEye2.transform.position, out hit2, 100, lm)) {
          eyeLaserRenderer2.SetPosition(0, laserEye2.transform.position);
          eyeLaserRenderer2.SetPosition(1, hit2.point);
          impactEye2.transform.position = hit2.point;

          if(hit2.collider.CompareTag("Player")) {
              if(Time.time > lastLaserdamage2) {
                  PlayerScript.instance.SendMessage("Damage", 1f);
                  lastLaserdamage2 = Time.time + 0.1f;
              }
          }
      }
		}
		laserEye1.SetActive(false);
		laserEye2.SetActive(false);
		yield return new WaitForSeconds(2.5f);
		isCasting = false;
		// The cast lock is held 2.5 seconds after the beams go off, then turning drops to 45
		// degrees per second.
		rotationSpeed = 45f;
	}

	/// <summary>
	/// Freezes turning and snapshots the player's position 0.5 seconds into the cast. The fireball
	/// spawned 2.2 seconds later aims at that snapshot, so a player who moves in between is not
	/// tracked.
	/// </summary>
	IEnumerator BurnBall () {
		rotationSpeed = 0f;
		isCasting = true;
		anim.SetTrigger("BurnBall");
		yield return new WaitForSeconds(.5f);
		Vector3 wasPos = PlayerScript.instance.tr.position + new Vector3(0f, 0.1f, 0f);
		spellEffect.Play();
		yield return new WaitForSeconds(2.2f);
		GameObject newB = Instantiate(fireBall, spellEffect.transform.position, spellEffect.transform.rotation) as GameObject;
		newB.transform.LookAt(wasPos);
		Rigidbody r = newB.GetComponent<Rigidbody>();
		newB.GetComponent<HermitFireball>().PlayerPos = wasPos;
		// Holds the cast lock for 6.5 seconds after launch.
		yield return new WaitForSeconds(6.5f);
		isCasting = false;
		rotationSpeed = 45f;
	}



	/// <summary>
	/// Shield stage: no turning or casts, only faster skulls at speed 4.
	/// </summary>
	void Phase2Behaviour () {
		if(Time.time > lastSmallSkull) {
			Vector3 sPos = PlayerScript.instance.tr.position + Vector3.up * 2f + (PlayerScript.instance.tr.position - tr.position).normalized * 3f;
			StartCoroutine(SpawnSkull(sPos, 4f));
			lastSmallSkull = Time.time + 3f + Random.Range(-1f, 4f);
		}
	}

	/// <summary>
	/// Melee stage: chases the player through the agent unless a dodge or attack has paused
	/// pathing, may dodge, turns, and starts at most one attack per frame.
	/// </summary>
	void Phase3Behaviour () {
		if(moveOnPath) {
			_agent.SetDestination(PlayerScript.instance.tr.position);
			anim.SetFloat("Speed", _agent.velocity.magnitude);
		}
		CheckDodge();
		UpdateRotation();
		if(Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 30f && !isAttacking && !isDodging) {
			// Attacks are tried in array order, so earlier entries take priority. The first wins
			// whose cooldown has passed and whose band [minRange, attackRange) holds the player's
			// distance, and only while facing within 30 degrees.
			for(int i = 0; i < meleeAttacks.Length; i++) {
				if(Time.time > meleeAttacks[i].lastAttack && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < meleeAttacks[i].attackRange && Vector3.Distance(tr.position, PlayerScript.instance.tr.position) >= meleeAttacks[i].minRange) {
					StartCoroutine(AttackRoutine(meleeAttacks[i]));
					_agent.ResetPath();
					// Cooldown is attackCooldown plus -0.5 to 1.5 seconds.
					meleeAttacks[i].lastAttack = Time.time + meleeAttacks[i].attackCooldown + Random.Range(-0.5f, 1.5f);
					break;
				}
			}
		}
		if(Time.time > lastSmallSkull) {
			Vector3 sPos = PlayerScript.instance.tr.position + Vector3.up * 2f + (PlayerScript.instance.tr.position - tr.position).normalized * 3f;
			StartCoroutine(SpawnSkull(sPos, 5f));
			lastSmallSkull = Time.time + 2f;
		}
		if(Time.time > lastMeleeSound) {
			// A voice line every 7 to 12 seconds.
			voiceSource.PlayOneShot(meleeSounds[Random.Range(0, meleeSounds.Length)]);
			lastMeleeSound = Time.time + Random.Range(7f, 12f);
		}
	}
	  /// <summary>
	  /// Picks a random side and a point dodgeRange units away, perpendicular to the horizontal
	  /// line to the player. The dodge starts only if the agent finds a complete NavMesh path
	  /// there; otherwise it is retried next frame. The 3 to 5 second cooldown exceeds the default
	  /// dodgeTime of 0.96.
	  /// </summary>
	  void CheckDodge () {
	    if(PlayerLookingOnYou() && !isAttacking && Time.time > lastDodge) {
	      int r = Random.Range(0,2);
	      Vector3 perp = Vector3.Cross(PlayerScript.instance.tr.position - tr.position, Vector3.up);
	      Vector3 Delta = tr.position + perp.normalized * (r == 1 ? dodgeRange : -dodgeRange);
	      NavMeshPath path = new NavMeshPath();
	      _agent.CalculatePath(Delta, path);
	      if(path.status == NavMeshPathStatus.PathComplete) {
	        StartCoroutine(DodgeDur(Delta));
	        _agent.Stop();
	        moveOnPath = false;
	        lastDodge = Time.time + Random.Range(3f, 5f);
	      }
	    }
	  }
	  /// <summary>
	  /// Moves the agent straight toward the target at dodgeSpeed per second, hiding the armored
	  /// body and sword and ignoring damage, until within 0.3 units or dodgeTime passes. With
	  /// defaults, 1.5 units at 6.5 per second takes about 0.23 seconds. While paralyzed or subdued
	  /// the boss stands still but the timer keeps running.
	  /// </summary>
	  IEnumerator DodgeDur (Vector3 where) {
	    isDodging = true;
	    _agent.angularSpeed = 0f;
	    _agent.Stop();
	    float timeExit = Time.time + dodgeTime;
	    invincible = true;
	    armoredBody.enabled = false;
	    sword.enabled = false;
	    runningTrail.SetActive(true);
	    Instantiate(teleportEffect, tr.position + new Vector3(0, 1, 0), Quaternion.identity);
	    while(Vector3.Distance(tr.position, where) > 0.3f) {
	      yield return new WaitForEndOfFrame();
	      if(!isDead && !paralyzed && !isSubdued) _agent.Move(Vector3.MoveTowards(tr.position, where, dodgeSpeed * Time.deltaTime) - tr.position);
	      if(Time.time > timeExit) {
	        break;
	      }
	    }
	    invincible = false;
	    armoredBody.enabled = true;
	    sword.enabled = true;
	    runningTrail.SetActive(false);
	    Instantiate(teleportEffect, tr.position + new Vector3(0, 1, 0), Quaternion.identity);
	    // Invincibility and looks are restored in every case, but pathing, isDodging and agent
	    // turning only when neither dead nor paralyzed.
	    if(!isDead && !paralyzed) {
	      moveOnPath = true;
	      isDodging = false;
	      _agent.angularSpeed = rotationSpeed;
	      _agent.Resume();
	    }
	  }

	/// <summary>
	/// Triggers the animation and stops pathing, optionally lunges in parallel, then waits
	/// preAttackTime. The spear collider is enabled for weaponActivationTime, then after
	/// postAttackTime chasing resumes; the attack named "Charge" also shows the running trail.
	/// </summary>
	IEnumerator AttackRoutine (MeleeSoldierAi.MeleeAttack attack) {
		if(attack.name == "Charge") runningTrail.SetActive(true);
		anim.SetTrigger(attack.animationTrigger);
		moveOnPath = false;
		_agent.Stop();
		isAttacking = true;
		if(attack.movementRange > 0f) StartCoroutine(AttackMovement(attack.movementRange, attack.moveExitTime, attack.moveSpeed));
		yield return new WaitForSeconds(attack.preAttackTime);
		if(trail) trail.enabled = true;
		if(swingSounds.Length > 0) voiceSource.PlayOneShot(swingSounds[Random.Range(0, swingSounds.Length)]);
		if(!isDead) {
			spear.GetComponent<Collider>().enabled = true;
			yield return new WaitForSeconds(attack.weaponActivationTime);
			spear.GetComponent<Collider>().enabled = false;
			if(trail) trail.enabled = false;
			yield return new WaitForSeconds(attack.postAttackTime);
			if(!isDead) {
				moveOnPath = true;
				isAttacking = false;
				_agent.Resume();
				for(int i = 0; i < meleeAttacks.Length; i++) {
					if(meleeAttacks[i].name != attack.name) {
					// Pushes each other attack's cooldown back by 0.3 to 1 second so a different
					// attack does not follow at once.
					meleeAttacks[i].lastAttack += Random.Range(0.3f, 1f);
					}
				}
			}
			if(attack.name == "Charge") runningTrail.SetActive(false);
		}
	}

	/// <summary>
	/// Lunges range units toward where the player will be in 0.3 seconds; a player 4 units ahead
	/// moving sideways at 5 units per second gives an aim 1.5 units to that side. Movement stops
	/// within 0.1 units or at exitTime, but pathing is restored only after exitTime.
	/// </summary>
	IEnumerator AttackMovement (float range, float exitTime, float speed) {
		Vector3 perp = (PlayerScript.instance.tr.position - tr.position + PlayerScript.instance.m_Player.Velocity.Get()*0.3f);
		Vector3 Delta = tr.position + perp.normalized * range;
		_agent.angularSpeed = 0f;
		_agent.Stop();
		float timeExit = Time.time + exitTime;
		while(Vector3.Distance(tr.position, Delta) > 0.1f) {
			yield return new WaitForEndOfFrame();
			if(!isDead && !paralyzed && !isSubdued) _agent.Move(Vector3.MoveTowards(tr.position, Delta, speed * Time.deltaTime) - tr.position);
			if(Time.time > timeExit) {
				break;
			}
		}
		while(Time.time < timeExit) {
			yield return new WaitForEndOfFrame();
		}
		if(!isDead && !paralyzed) {
			moveOnPath = true;
			_agent.angularSpeed = rotationSpeed;
			_agent.Resume();
		}
	}

	/// <summary>
	/// After 2 seconds, raises the shield and activates each crystal and rotating laser.
	/// </summary>
	IEnumerator ActivateShield () {
		yield return new WaitForSeconds(2f);
		shieldGO.SetActive(true);
		for(int i = 0; i < crystals.Length; i++) {
			crystals[i].Activate();
		}
		for(int b = 0; b < rotatingLasers.Length; b++) {
			rotatingLasers[b].SetActive(true);
		}
	}

	/// <summary>
	/// Sets the ranged stage directly; unlike Activation it does not show the health bar.
	/// </summary>
	public void ActivateBoss () {
		currentPhase = 0;
	}

	/// <summary>
	/// Each call plays the block animation and a hurt sound. At a count of 0 the boss returns to
	/// the ranged stage with eye lasers due in 7 seconds and the fireball in 15.
	/// </summary>
	public void DestroyCrystal () {
		anim.SetTrigger("BlockDamage");
		crystalsActive--;
		voiceSource.PlayOneShot(damageSounds[Random.Range(0, damageSounds.Length)]);
		if(crystalsActive == 0) {
			currentPhase = 0;
			shieldGO.SetActive(false);
			for(int b = 0; b < rotatingLasers.Length; b++) {
				rotatingLasers[b].SetActive(false);
			}
			anim.SetBool("Block", false);
			lastLaserEyes = Time.time + 7f;
			lastBurnBall = Time.time + 15f;
		}
	}

	/// <summary>
	/// Yaw-only turn toward the player at rotationSpeed degrees per second; 45 at 60 fps turns 0.75
	/// degrees per frame.
	/// </summary>
	void UpdateRotation () {
		Quaternion newRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
		newRotation.eulerAngles = new Vector3(0f, newRotation.eulerAngles.y, 0f);
		tr.rotation = Quaternion.RotateTowards(tr.rotation, newRotation, rotationSpeed * Time.deltaTime);
	}

	public override void Damage (float amount) {
		if(invincible) return;
		// Phase -1 returns before the health bar update; phase 1 leaves health unchanged but still
		// refreshes the bar.
		switch(currentPhase) {
			case -1:
				return;
			case 0:
								health -= amount;
								//check for first health break
								if(health < maxHealth * 0.66f && !shieldActivated) {
									currentPhase = 1;
									anim.SetBool("Block", true);
									StartCoroutine(ActivateShield());
									voiceSource.PlayOneShot(shieldQuote);
									shieldActivated = true;
								}
								if(health < maxHealth * 0.33f && !meleeActivated) {
									// Stops Update for the transformation; StartMelee turns the
									// component back on.
									enabled = false;
									meleeActivated = true;
									StartCoroutine(StartMelee());
								}
				break;
			case 1:
				break;
			case 2:
				health -= amount;
				// Only the melee stage can kill the boss through Damage.
				if(health <= 0) Death();
				break;
		}
		InterfaceController.instance.bossHealth.value = (health / maxHealth);
	}

	/// <summary>
	/// The isDead guard makes repeat calls do nothing; disabling the component and agent ends
	/// movement while BossDeath keeps running.
	/// </summary>
	public override void Death () {
		if(!isDead) {
			anim.SetBool("Death", true);
			_agent.Stop();
			isDead = true;
			enabled = false;
			_agent.enabled = false;
			StartCoroutine(BossDeath());
		}
	}

	IEnumerator BossDeath () {
		InterfaceController.instance.bossHealth.gameObject.SetActive(false);
		MusicManager.instance.StopMusic();
		yield return new WaitForSeconds(3f);
		voiceSource.PlayOneShot(deathLaugh);
		// 100 steps of 0.04 seconds lower the voice pitch by 0.25 over about 4 seconds while the
		// laugh plays.
		for(int i = 0; i < 100; i++) {
			yield return new WaitForSeconds(0.04f);
			voiceSource.pitch -= 0.0025f;
		}
		yield return new WaitForSeconds(2f);
		Instantiate(DeathEffect, tr.position, Quaternion.identity);
		yield return new WaitForSeconds(1f);
		// DontRequireReceiver stops Unity from raising an error when no BossDied handler exists.
		LevelManagerBase.instance.gameObject.SendMessage("BossDied", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
