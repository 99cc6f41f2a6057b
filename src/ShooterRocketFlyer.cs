/*
 * Drives a ranged enemy that moves with a NavMeshAgent, copies the agent's position onto the
 * transform in OnAnimatorMove, and switches a jetpack flight mode on and off to change hover
 * height and speed. While it is alive, Update turns agent motion into animator parameters and
 * hands off-mesh links to the Parabola coroutine, disabling the component until EndJump turns it
 * back on. FightBehaviour picks fight positions, toggles flight and starts AttackRoutine volleys
 * from the rangedAttacks cooldown table. The isAttacking and currentAttackNumber values set when a
 * volley starts decide whether hits interrupt it. Dying while flying sets DeathFly, so Update
 * keeps lifting the chest until lastFly passes, then breaks off the remaining parts and blasts the
 * bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class ShooterRocketFlyer : BaseEnemy {

	public AudioClip[] IdleSounds;
	public AudioClip[] AgroSounds;
	public AudioClip[] hurtSounds;
	public AudioClip[] deathSounds;
	public AudioClip[] shootSounds;
	public AudioClip deathFlyScream;
	public AudioClip jetPackStart;
	public AudioClip jetPackLoop;
	public AudioClip jetPackEnd;
	public AudioSource audioSource;
	public AudioSource jetpackAudio;
	float lastIdleSounds = 0f;
	float lastHurtSound;

	public float forceKoef = 1f;

	public GameObject[] randomizedMeshes;

	public bool followPlayer;
	public float movementX;
	public float movementZ;

	bool DeathFly;

	public Rigidbody chest;
	public GameObject EndExplosion; 
	
	[System.Serializable]
	public struct RangedAttack {
		public string name;
		public GameObject projectile;
		public Transform spawnPoint;
		public string animationName;
		public float preAnim;
		public float postAnim;
		public float attackCooldown;
		/// <summary>
		/// Despite the name, this is the earliest Time.time at which the attack may start again,
		/// not the time it last fired.
		/// </summary>
		public float lastAttack;
		public float cooldownBetweenProjectiles;
		public int projectileAmount;
		public bool BreaksWithDamage;
		public ParticleSystem spawnEffect;
		public float accuracy;
	}

	/// <summary>
	/// Full-path hashes of the three hit states; while layer 0 plays one of them, jumps, new
	/// attacks and ground movement are held back.
	/// </summary>
	private List<int> DamageAnimStates = new List<int>();


	private Vector2 smoothDeltaPosition = Vector2.zero;
	private Vector2 velocity = Vector2.zero;


	public float maxAttackRange = 40f;
	public float rotationSpeed = 240f;


	/// <summary>
	/// Yaw from the previous UpdateRotation call; the difference from the current yaw gives the
	/// turn direction.
	/// </summary>
	float lastRotAngle;

	private bool moveOnPath = true;
	/// <summary>
	/// Index of the most recently started attack, -1 before the first; the hit reactions read it
	/// only while isAttacking is true, which is set in the same frame it is assigned.
	/// </summary>
	private int currentAttackNumber = -1;

	float lastDodge;
	bool isAttacking;

	float lastPositionChange;

	float lastRandomChange;

	bool isFlying;
	/// <summary>
	/// Serves as three timers: when a flight ends, the earliest next takeoff while grounded, and
	/// when the death-flight explosion happens.
	/// </summary>
	float lastFly;

	public Transform heightPoint;
	public GameObject jetParticles;

	Vector3 Delta;
	float lastDEltaChange;

	public RangedAttack[] rangedAttacks;

	/// <summary>
	/// Vector3.zero marks that no valid fight position was found, and FightBehaviour checks for it.
	/// </summary>
	Vector3 bestFightPosition;
	public Transform[] fightPositions;

	public override void Awake () {
		base.Awake();
		tr = transform;
		
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		// The agent only simulates the path; OnAnimatorMove writes nextPosition onto the
		// transform.
		_agent.updatePosition = false;
		// Ragdoll bodies stay kinematic so they follow the animated skeleton while alive.
		for (int i = 0; i < allBodyparts.Length; i++) {
			allBodyparts[i].isKinematic = true;
		}
		lastRotAngle = tr.rotation.eulerAngles.y;
	}

	public override void Start () {
		base.Start();

		DamageAnimStates.Add(Animator.StringToHash("Base Layer.HeadHit"));
		DamageAnimStates.Add(Animator.StringToHash("Base Layer.StomachHit"));
		DamageAnimStates.Add(Animator.StringToHash("Base Layer.ChestHit"));

		if(randomizedMeshes.Length > 0) {
			// The integer Random.Range excludes the maximum, so with 3 meshes it returns 0, 1 or 2
			// and exactly that one stays active.
			int currentMesh = Random.Range(0, randomizedMeshes.Length);
			for(int i=0; i<randomizedMeshes.Length; i++) {
				if(i == currentMesh ) { 
					randomizedMeshes[i].SetActive(true);
				} else {
					randomizedMeshes[i].SetActive(false);
				}
			}
		}
	}

	
	public override void Update () {
		if (isDead == false) {
			base.Update();
			
			

			UpdateAnimation();
			// Disabling the component stops Update until EndJump sets enabled back to true; jet
			// particles show during the jump either way.
			if (_agent.isOnOffMeshLink) {
				if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) == false) {
					if (isFlying == false) {
						anim.SetTrigger("Jump");
					}
					StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
					moveOnPath = false;
					enabled = false;
					jetParticles.SetActive(true);
				}
			}

			// The sound is tried on about half the frames once the timer passes, then the next one
			// waits 5 to 10 s.
			if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f) {
				lastIdleSounds = Time.time + Random.Range(5f, 10f);
				audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
			}
		} else {

			// Runs only after death; Death capped lastFly at most 2 s ahead, so the explosion
			// comes within 2 s.
			if (DeathFly) {
				if (Time.time > lastFly) {
					jetParticles.SetActive(false);
					DeathFly = false;

					for (int i=0; i < decapitateBodyParts.Length; i++) {
						if (decapitateBodyParts[i].currentHealth > 0f) {	
							decapitateBodyParts[i].Destroy(decapitateBodyParts[i].transform.position, -tr.forward, Quaternion.identity);
						}
					}
					StartCoroutine(DeathEffectRB2());


					Instantiate(EndExplosion, jetParticles.transform.position, Quaternion.identity);
					jetpackAudio.Stop();
				}
				// The push is in chest space: 0.5 forward, 1 up and up to ±1 sideways jitter,
				// times 180 as acceleration, every frame including the one that ends the flight.
				chest.AddForce(chest.transform.TransformDirection(Vector3.forward*0.5f + Vector3.up + new Vector3 (Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f))) * 180f, ForceMode.Acceleration);
			}
		}
	}

	/// <summary>
	/// After 0.06 s, pushes each active detached part with radius 4 and every remaining body
	/// rigidbody with radius 5 away from explosionPlace.
	/// </summary>
	IEnumerator DeathEffectRB2 () {
		yield return new WaitForSeconds (0.06f);

		for (int imp = 0; imp < decapitateBodyParts.Length; imp++) {
			if (decapitateBodyParts [imp].decapitationPart && decapitateBodyParts [imp].decapitationPart.activeSelf) {
				Rigidbody rb = decapitateBodyParts [imp].decapitationPart.GetComponentInChildren<Rigidbody> ();
				if (rb) {
					rb.AddExplosionForce (explosionForce, explosionPlace, 4f, 0f, ForceMode.Impulse);
				}
			}
		}

		for (int imp = 0; imp < allBodyparts.Length; imp++) {
			if (allBodyparts [imp]) {
				allBodyparts [imp].AddExplosionForce (explosionForce, explosionPlace, 5f, 0f, ForceMode.Impulse);
			}
		}
	}	

	
	
	public override void EndJump () {
		moveOnPath = true;
		enabled = true;
		// A flying enemy keeps its jet particles after landing from a link.
		if (isFlying == false) {
			jetParticles.SetActive(false);
		}
	}

	void UpdateRotation() {
		var rotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
		rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0f);
		tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, rotationSpeed * Time.deltaTime);

		// Reduced to -1, 0 or 1 with a 0.3 degree dead zone; for example, a 0.2 degree change
		// gives 0 and a 1.5 degree change gives 1.
		var delta = tr.rotation.eulerAngles.y - lastRotAngle;

		if (Mathf.Abs(delta) < 0.3f) {
			delta = 0f;
		}
		else if (delta > 0f) {
			delta = 1f;
		}
		else {
			delta = -1f;
		}

		lastRotAngle = tr.rotation.eulerAngles.y;

		anim.SetFloat("rotation", delta);
	}

	void UpdateAnimation() {
		Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

		// Map 'worldDeltaPosition' to local space
		float dx = Vector3.Dot(transform.right, worldDeltaPosition);
		float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2(dx, dy);


		// Low-pass filter the deltaMove
		float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);


		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);


		// Update velocity if delta time is safe
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;


		// Walking is shown only above 0.5 units per second and while farther than the agent radius
		// from the destination.
		bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

		anim.SetBool("move", shouldMove);
		anim.SetFloat("Direction", velocity.x);
		anim.SetFloat("Speed", velocity.y);
	} 
	
	void OnAnimatorMove() {
		transform.position = _agent.nextPosition;
	}
	
	public override void FightBehaviour () {
		base.FightBehaviour();
		UpdateRotation();

		if (isFlying) {
			// The flight timed out: land, and allow the next takeoff only after 10 to 15 s.
			if (Time.time > lastFly) {
				lastFly = Time.time + Random.Range(10f, 15f);

				isFlying = false;
				jetParticles.SetActive(false);
				anim.SetBool("fly", false);

				jetpackAudio.Stop();
				jetpackAudio.PlayOneShot(jetPackEnd);
				jetpackAudio.loop = false;
			}
			// Hover height rises toward 4 units at 2.4 units per second; the tilt is the agent
			// velocity run through tr.TransformDirection, scaled by 2.5 degrees.
			heightPoint.localPosition  = Vector3.MoveTowards(heightPoint.localPosition, new Vector3(0f, 4f, 0f), 2.4f * Time.deltaTime);
			heightPoint.localEulerAngles = new Vector3(-tr.TransformDirection(_agent.velocity).z * 2.5f, 0f, -tr.TransformDirection(_agent.velocity).x * 2.5f);
			// Every 1 to 1.5 s the hover target is re-rolled within ±3 units of the best fight
			// position, or of the current position when there is none.
			if (Time.time > lastDEltaChange) {
				if (bestFightPosition != Vector3.zero) {
					Delta = bestFightPosition + new Vector3(Random.Range(-3f , 3f), 0f, Random.Range(-3f , 3f));
				} else {
					Delta = tr.position + new Vector3(Random.Range(-3f , 3f), 0f, Random.Range(-3f , 3f));
				}
				_agent.SetDestination(Delta);
				lastDEltaChange = Time.time + Random.Range(1f, 1.5f);
			}

			// Applied as the agent speed at the end of this method unless a hit animation is
			// playing.
			standartSpeed = 5f;
		} else {
			heightPoint.localPosition  = Vector3.MoveTowards(heightPoint.localPosition, Vector3.zero, 3.5f * Time.deltaTime);
			heightPoint.localEulerAngles = Vector3.zero;
			standartSpeed = 3.5f;
		}
 

		if (Time.time > lastPositionChange) {
			// Moves only when the player is watching, is near and a flanking position exists; the
			// next move is allowed after 2 to 6 s.
			if (PlayerLookingOnYou() && PlayerNearYou() && GetNewFightPosition()) {

				_agent.SetDestination(bestFightPosition);
				lastPositionChange = Time.time + 4f + Random.Range(-2f, 2f);
			}

			if (PlayerLookingOnYou() && isFlying == false & Time.time > lastFly) {
				lastFly = Time.time + Random.Range(7f, 10f);
				isFlying = true;
				jetParticles.SetActive(true);
				anim.SetBool("fly", true);

				audioSource.PlayOneShot(jetPackStart);
				jetpackAudio.loop = true;
				jetpackAudio.clip = jetPackLoop;
				jetpackAudio.Play();
			} 


			// While the player is unseen this branch runs every frame once lastPositionChange has
			// passed, so the 35% roll repeats each frame.
			if (Time.time > lastRandomChange || CanSeePlayer() == false) {
				if (Random.Range(0f, 100f) < 35f) {
					if (GetNewFightPosition()) {
						
						_agent.SetDestination(bestFightPosition);
						lastPositionChange = Time.time + 4f + Random.Range(-2f, 2f);
					} else if (followPlayer == true) {
						_agent.SetDestination(PlayerScript.instance.tr.position);
					}
					
					if (isFlying == false && Time.time > lastFly) {
						lastFly = Time.time + Random.Range(7f, 10f);
						isFlying = true;
						jetParticles.SetActive(true);
						anim.SetBool("fly", true);
						
						audioSource.PlayOneShot(jetPackStart);
						jetpackAudio.loop = true;
						jetpackAudio.clip = jetPackLoop;
						jetpackAudio.Play();
					} 
				}
				lastRandomChange = Time.time + Random.Range(3f, 6f);
			}

		}

		if (CanSeePlayer()) {

			if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) == false && isAttacking == false) {

				// The first ready attack in array order wins, and the break allows one start per
				// frame; isAttacking prevents overlapping volleys.
				for (int i = 0; i < rangedAttacks.Length; i++) {
					if (Time.time > rangedAttacks[i].lastAttack ) {

						StartCoroutine(AttackRoutine(rangedAttacks[i]));
						// For example, a cooldown of 3 makes the next start possible between 2.5
						// and 4.5 s from now.
						rangedAttacks[i].lastAttack = Time.time + rangedAttacks[i].attackCooldown + Random.Range(-0.5f, 1.5f); 
						currentAttackNumber = i;

						break;
					}
				}
			}
		}

		// A hit animation freezes a grounded enemy but not a flying one.
		if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash)) {
			if (isFlying == false) {
				_agent.speed = 0f;
			}
		} else {
			_agent.speed = standartSpeed; 
		}
	}

	/// <summary>
	/// Receives a copy of the struct, so changes to rangedAttacks during the volley don't affect
	/// it. If the enemy dies, the movement flags are left as they are.
	/// </summary>
	IEnumerator AttackRoutine(RangedAttack attack) {

		anim.SetTrigger(attack.animationName);
		moveOnPath = false;
		_agent.Stop();
		isAttacking = true;

		if (attack.spawnEffect) {
			attack.spawnEffect.Play();
		}

		yield return new WaitForSeconds(attack.preAnim);

		if (!isDead) {
			for (int i = 0; i < attack.projectileAmount; i++) {

				// When damage breaks the volley, movement resumes here and the rest of the volley
				// is dropped.
				if (DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash) && attack.BreaksWithDamage) {
					moveOnPath = true;
					isAttacking = false;
					if (_agent.enabled) {
						_agent.Resume();
					}
					yield break;
				} else {
			
					if (isDead){
						break;
					}

					// Each projectile aims at the player and is then turned by up to ±accuracy
					// degrees on each axis.
					var proj = (GameObject)Instantiate(attack.projectile, attack.spawnPoint.position, attack.spawnPoint.rotation);
	
					proj.transform.LookAt(PlayerScript.instance.tr.position);
					proj.transform.Rotate(Random.Range(-attack.accuracy , attack.accuracy), Random.Range(-attack.accuracy , attack.accuracy), Random.Range(-attack.accuracy , attack.accuracy));
	
					var projBody= proj.GetComponent<Rigidbody>();
					proj.GetComponent<Projectile>().parent = this;
	
					if (projBody && projBody.useGravity ) {
						// Projectiles that use gravity get an upward impulse equal to the distance
						// times forceKoef; for example, 10 units with forceKoef 1 gives an impulse
						// of 10.
						float forceSp = Vector3.Distance(PlayerScript.instance.tr.position, attack.spawnPoint.position) * forceKoef;
	
						projBody.AddForce(Vector3.up * forceSp, ForceMode.Impulse);
	
					}
	
					if (shootSounds.Length > 0) {
						audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
					}
				}

				yield return new WaitForSeconds(attack.cooldownBetweenProjectiles);
				
			
			}
			yield return new WaitForSeconds(attack.postAnim);
	
			if (!isDead) {
				moveOnPath = true;
				isAttacking = false;
				if (_agent.enabled) {
					_agent.Resume();
				}
				// Other attacks are delayed by 0.3 to 1 s. They are matched by name, so any attack
				// sharing this name is skipped.
				for (int i = 0; i < rangedAttacks.Length; i++) {
					if (rangedAttacks[i].name != attack.name) {
						rangedAttacks[i].lastAttack += Random.Range(0.3f, 1f);
					} 
				}
			} 
		}
	}

	bool GetNewFightPosition() {
		var fightPositionList = new List<Transform>();


		for (int i = 0; i < fightPositions.Length; i++) {

			RaycastHit hit;

			// The ray starts 1 unit above the point and points from the point toward just below
			// the player; the first hit within maxAttackRange must be the Player tag.
			if (Physics.Raycast(fightPositions[i].position +  new Vector3(0f, 1f, 0f), PlayerScript.instance.tr.position + new Vector3(0f, -0.5f, 0f) - fightPositions[i].position, out hit, maxAttackRange)) {

				if (hit.collider.gameObject.CompareTag("Player") && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) > 7f && Vector3.Distance(PlayerScript.instance.tr.position, fightPositions[i].position) <= maxAttackRange) {
					var oldVect = PlayerScript.instance.tr.position - tr.position;
					var newVect = PlayerScript.instance.tr.position - fightPositions[i].position;
					// The point must be more than 7 units from the player and lie over 45 degrees
					// around the player from the current position, which forces a flank.
					if(Vector3.Angle(oldVect, newVect) > 45) { 
						fightPositionList.Add (fightPositions[i]);
					}
				}
			}
		}
	
		var distanceToFP = 9999f;
		var bestFightID = -1;

		// The nearest remaining candidate wins; an empty list leaves bestFightID at -1.
		for (int i = 0; i < fightPositionList.Count; i++) {
			if (Vector3.Distance(fightPositionList[i].position, tr.position) < distanceToFP) {
				distanceToFP = Vector3.Distance(fightPositionList[i].position, tr.position); 
				bestFightID = i;
			}
		}
	
		if (bestFightID >= 0) {
			bestFightPosition = fightPositionList[bestFightID].position;
			return true;
		} else {
			bestFightPosition = Vector3.zero;
			return false;
		}
	}

	public override void Damage (float amount) {
		base.Damage(amount);
	}

	public override void HeavyHitReaction (LimbType type) {

		// Hits are ignored during a volley unless that attack breaks with damage.
		if (isAttacking == false || rangedAttacks[currentAttackNumber].BreaksWithDamage == true) {
			if (anim) {

				anim.SetTrigger ("isHit");
				anim.SetInteger ("hitType", (int)type);
			}
			lastDodge += Random.Range (1f, 1.5f);
			// The hurt sound plays with a 50% chance and at least 2 s apart.
			if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound) {
				lastHurtSound = Time.time + 2f;
				audioSource.PlayOneShot (hurtSounds [Random.Range (0, hurtSounds.Length)]);
			}
		}
	}

	public override void OnAggro () {
		base.OnAggro ();

		for (int i = 0; i < rangedAttacks.Length; i++) {
			// Every attack waits attackCooldown plus 1 to 1.5 s after aggro.
			rangedAttacks[i].lastAttack = Time.time + attackCooldown + Random.Range(1f, 1.5f);
		}
		lastDodge = Time.time + Random.Range(2.5f, 5f);

		// Zero angular speed leaves facing to UpdateRotation.
		_agent.angularSpeed = 0f;
		if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60f) {
			audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
		}
		lastIdleSounds = Time.time + Random.Range(5f, 10f);
	}

	
	
	public override void HitReaction (LimbType type) {

		if (isAttacking == false || rangedAttacks[currentAttackNumber].BreaksWithDamage == true) {
			base.HitReaction(type);
			lastDodge += Random.Range(1f, 1.5f); 
			if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 50f && Time.time > lastHurtSound) {
				lastHurtSound = Time.time + 2f;
				audioSource.PlayOneShot (hurtSounds [Random.Range (0, hurtSounds.Length)]);
			}
		}
	}

	public override void DecapitateReaction (LimbType type) {
		// Any decapitation kills immediately.
		Death();
	}

	public override void Death () {

		if(isFlying) {
			if (isDead == false) {
				DeathFly = true;
				// For example, a flight due to end in 5 s explodes in 2 s, while one ending in 1 s
				// keeps the 1 s.
				lastFly = Mathf.Min(Time.time + 2f, lastFly);
				audioSource.PlayOneShot(deathFlyScream);
			}
		} else if (isDead == false && deathSounds.Length > 0 && haveHead) {
			audioSource.PlayOneShot (deathSounds [Random.Range (0, deathSounds.Length)]);
		}


		base.Death();
		// Keeps Update running for the death flight, even if a jump had disabled the component.
		enabled = true;
	}


}
