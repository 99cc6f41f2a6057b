/*
 * Drives a flying enemy that flies straight at the player, then hovers at one of several preset
 * fight positions and spits projectiles while it can see the player. Update moves and turns it
 * every frame. FightBehaviour, an override of the base class hook, picks new positions and starts
 * AttackRoutine. The isAttacking flag set by that routine freezes movement in Update until the
 * shot and its recovery end. Death unparents its explosion and part objects before destroying the
 * creature, so the debris outlives it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InsectFlying : BaseEnemy {
	
	public AudioClip[] IdleSounds;
	public AudioClip[] AgroSounds;
	public AudioClip[] shootSounds;
	float lastIdleSounds;
	float lastHurtSound;
	
	public float movementX;
	public float movementZ;
	
	public AudioSource audioSource;
	
	bool isAttacking;
	float lastRotAngle; 
	
	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;
	
	public float rotationSpeed = 240;
	
	
	float rotDiff;
	Vector3 Delta;
	float lastDEltaChange;
	float lastPositionChange;
	float lastRandomChange;
	public float forceKoef = 1;
	public float maxAttackRange = 40;
	
	public GameObject projectile;
	public Transform spawnPoint;
	public ParticleSystem spawnEffect;
	
	Vector3 bestFightPosition;
	public Transform[] fightPositions;
	
	public GameObject blood;
	public GameObject explosion;
	public GameObject[] parts;
	
	public override void Awake() {
		base.Awake();
		tr = transform;
		anim = GetComponentInChildren<Animator>();
		lastRotAngle = tr.rotation.eulerAngles.y;
	}
	
	public override void Start() {
		base.Start();
		GetNewFightPosition();

	}
	
	public override void Update () {
		if (!isDead && !paralyzed) {
			
			base.Update();
			if (!isAttacking) {
				
			
				// Beyond maxAttackRange it flies straight at the player and ignores fight
				// positions. With the default 40, it only uses positions once within 40 units.
				if (Vector3.Distance(tr.position, PlayerScript.instance.tr.position) > maxAttackRange) {	
					
					
					tr.position = Vector3.MoveTowards(tr.position, PlayerScript.instance.tr.position, standartSpeed * Time.deltaTime);
					// Look to the player
					Quaternion lookRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
					// Keeping only the yaw stops the body tilting when the player is above or
					// below it.
					lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
					tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);
					
					anim.SetFloat("Speed", 5);
				
					
				} else if (bestFightPosition != Vector3.zero) {
						// Reached only when bestFightPosition is nonzero, because a zero vector
						// means no position and nothing moves or turns. Within 0.5 units it counts
						// as arrived and switches to facing the player.
						if (Vector3.Distance(tr.position, bestFightPosition) > 0.5f) {	
							
							tr.position = Vector3.MoveTowards(tr.position, bestFightPosition, standartSpeed * Time.deltaTime);
							Quaternion lookRotation = Quaternion.LookRotation(bestFightPosition - tr.position);
							lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
							tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);
							
							anim.SetFloat("Speed", 5);
						
							
						} else {
							// Look to the player
							Quaternion lookRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
							lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
							tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime);
							
							anim.SetFloat("Speed", 0);
						}
				}
				
			} else {
				
				// Look to the player
				Quaternion lookRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
				lookRotation.eulerAngles = new Vector3(0, lookRotation.eulerAngles.y, 0);
				// Turns 1.5 times faster while attacking, 360 degrees per second at the default
				// 240, so the shot lines up with a moving player.
				tr.rotation = Quaternion.RotateTowards(tr.rotation, lookRotation, rotationSpeed * Time.deltaTime * 1.5f);
					
				anim.SetFloat("Speed", 0);
				
			}
			
			// Rolled every frame once the cooldown is over, so the 50 percent chance mostly adds a
			// short random delay. Each sound sets a new cooldown of 5 to 10 seconds.
			if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50) {
				lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);
				audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
			}
			
			
		}
	}
	
	public override void FightBehaviour() {
		base.FightBehaviour();
		
		// IF PLAYER INVISIBLE - CHANGE POSITION
		if (Time.time > lastPositionChange) {
			// GetNewFightPosition returns true, so the position is swapped whenever the player
			// looks at the creature and then held for 2 to 6 seconds.
			if (PlayerLookingOnYou() && GetNewFightPosition()) {
				
				lastPositionChange = Time.time + 4 + Random.Range(-2.0f, 2.0f);
			}
			
			// Separately, every 3 to 6 seconds, or whenever the player is out of sight, there is a
			// 75 percent chance to move again.
			if (Time.time > lastRandomChange || !CanSeePlayer()) {
				if (Random.Range(0f, 100f) < 75 && GetNewFightPosition()) {
					lastPositionChange = Time.time + 4 + Random.Range(-2.0f, 2.0f);
				}
				lastRandomChange = Time.time + Random.Range(3.0f, 6.0f);
			}
			
		}
		
		// IF PLAYER VISIBLE - ATTACK
		if (CanSeePlayer() && Time.time > lastAttack) {
			
			// MAKE ATTACK
			StartCoroutine(AttackRoutine());
			
			// The next attack comes after attackCooldown plus -0.5 to 1.5 seconds, counted from
			// when the routine starts rather than when it ends.
			lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
		}
	}


	/// <summary>
	/// Holds isAttacking for about 1.8 seconds: a 0.8 second windup, the spawn, then 1 second of
	/// recovery. Death is checked only before the windup.
	/// </summary>
	IEnumerator AttackRoutine() {
		isAttacking = true;
		
		if (spawnEffect) {
			spawnEffect.Play();
		}
		// Убедис  что мы еще живые
		if (!isDead) {
			// Анимируемся
			anim.SetTrigger("Attack");
			
			yield return new WaitForSeconds(0.8f);
			
			// Создаем плевок
			GameObject newB = Instantiate(projectile, spawnPoint.position, spawnPoint.rotation) as GameObject;
			// Aims one unit above the player's pivot, toward the body rather than the feet.
			newB.transform.LookAt(PlayerScript.instance.tr.position + new Vector3(0, 1, 0));
			Rigidbody r = newB.GetComponent<Rigidbody>();
			
			// Устанавливаем перекрестные ссылки
			newB.GetComponent<Projectile>().parent = this;
			
			if (shootSounds.Length > 0) {
				audioSource.PlayOneShot(shootSounds[Random.Range(0, shootSounds.Length)]);
			}
			
						
			yield return new WaitForSeconds(1);
			
		}	
		isAttacking = false;
	}

	/// <summary>
	/// Picks uniformly among fightPositions and needs at least one entry. The same point can be
	/// chosen twice in a row.
	/// </summary>
	bool GetNewFightPosition() {
		bestFightPosition = fightPositions[Random.Range(0, fightPositions.Length)].position;
		return true;
	}
	
	
	public override void Damage(float amount) {
		base.Damage(amount);
		// Blood appears at a random point up to 0.5 units sideways and 1 to 2 units above the
		// pivot, and every damage triggers the light hit animation.
		Instantiate(blood, tr.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(1f, 2f), Random.Range(-0.5f, 0.5f)), Quaternion.identity);
		HitReaction(LimbType.upperBody);
	}
	
	public override void HeavyHitReaction(LimbType type) {	
		
		anim.SetTrigger("isHit");	
		
	}
	
	public override void OnAggro() {
		base.OnAggro();
		
		if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60)
					audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
					
		lastIdleSounds = Time.time + Random.Range(5.0f, 10.0f);
	}
	
	
	public override void HitReaction(LimbType type) {
		
		anim.SetTrigger("isHit");
		
	}
	
	
	public override void DecapitateReaction(LimbType type) {
		base.DecapitateReaction(type);
	}
	
	/// <summary>
	/// Order matters: the explosion and parts are unparented before Destroy(gameObject), or they
	/// would be destroyed as children. Each part needs a Rigidbody and gets a 5 unit impulse from
	/// 1.5 units above the pivot, radius 2.
	/// </summary>
	public override  void Death() {
		health = 0;
		anim.enabled = false;
		
		
		
		isDead = true;
		GetComponent<Collider>().enabled = false;
		this.enabled = false;
		LevelManagerBase.instance.EnemyDied(this);
		
		explosion.SetActive(true);
		explosion.transform.parent = null;
		
		for (int i = 0; i < parts.Length; i++) {
			parts[i].SetActive(true);
			parts[i].transform.parent = null;
			parts[i].GetComponent<Rigidbody>().AddExplosionForce(5, tr.position + new Vector3(0, 1.5f, 0),2, 0.0f, ForceMode.Impulse);
		}
		
		Destroy(gameObject);
	}
	
}
