/*
 * Runs a three-phase boss fight on a NavMeshAgent. Awake dims the emissive materials and records
 * starting health. BossAwake then plays a timed intro that lights the boss up, moves the gun into
 * its hand and finally enables the component so Update runs. Update calls one behaviour per value
 * of currentPhase, applies isMoving to the agent and hands off-mesh links to a jump coroutine.
 * Damage is where the phase changes: after the base class lowers health, health windows switch the
 * boss between fight positions, a tower post with fire, and an unshielded final phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class HitlerBoss : BaseEnemy
{
	public GameObject shieldCollider;
	public Material headMesh;
	public Material bodyMesh;
	/// <summary>
	/// Health as recorded in Awake; the phase windows and the UI bar are fractions of it.
	/// </summary>
	private float maxHealth;
	public GameObject energyGunPickup;

	/// <summary>
	/// Linear emission intensity; LightUp raises it and caps it at 2.
	/// </summary>
	private float currentEmission = 0;

	public GameObject gunInHandModel;
	public GameObject gunOnFloorMoel;


	float endTime;

	/// <summary>
	/// Values 0, 1 and 2 select Phase1, Phase2 and Phase3Behaviour in Update; any other value runs
	/// no phase logic.
	/// </summary>
	public int currentPhase = 0;
	public Transform[] fightPositions;

	/// <summary>
	/// Next time a fight position is picked; the search reruns once a second.
	/// </summary>
	float lastSearch;

	public Transform currentFightPosition;

	/// <summary>
	/// Smoothed target that trails the player's chest; Shoot fires at it plus jitter.
	/// </summary>
	Vector3 currentAim;

	public float rotationSpeed = 200;
	/// <summary>
	/// Yaw from the previous UpdateRotation call, used to tell left turns from right turns.
	/// </summary>
	float lastRotAngle;

	public Transform spawmPoint;
	public GameObject projectile;
	public GameObject Impact;
	public ParticleSystem castEffect;

	/// <summary>
	/// Next sphere wave time in phases 0 and 1; in phase 2 it times single spheres.
	/// </summary>
	float lastSpheresCreate;
	/// <summary>
	/// True while a cast runs; shooting is skipped until it clears.
	/// </summary>
	private bool isCreatingSpheres = false;

	public GameObject createSphereEffectPrefab;
	public GameObject spherePrefab;

	public Transform[] TowerPlaces;
	int currentTowerPlace = 0;


	/// <summary>
	/// Makes phase 1 switch the fire on only once; Damage clears it when phase 1 ends.
	/// </summary>
	bool fireActivated = false;
	public Collider fireCollider;
	public ParticleSystem fireParticle;

	public HitlerFloorFire floorFire;

	public Transform[] spheresPhase3Place;


	float lastIdleSounds;
	float lastHurtSound;


	public AudioSource audioSource;
	public AudioClip[] IdleSounds;
	public AudioClip[] hurtSounds;
	public AudioClip startSound;
	public AudioClip powerUpSound;
	public AudioClip shootSound;

	/// <summary>
	/// Read every Update to resume or stop the agent; sphere casts clear it to hold the boss still.
	/// </summary>
	public bool isMoving = true;
	/// <summary>
	/// While true, hurt sounds stay silent; cleared when the final phase drops the shield.
	/// </summary>
	public bool shieldActive = true;


	public Level6Manager manager;

	/// <summary>
	/// Low-passed local-space step per frame; velocity below is derived from it for the animator.
	/// </summary>
	Vector2 smoothDeltaPosition = Vector2.zero;
	Vector2 velocity = Vector2.zero;


	public override void Awake()
	{
		base.Awake();
		tr = transform;
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		// The agent plans movement but leaves the transform alone; OnAnimatorMove copies
		// nextPosition onto it so the two stay in step.
		_agent.updatePosition = false;


		// Ragdoll bodies stay kinematic so they follow the animation until death.
		for (int i = 0; i < allBodyparts.Length; i++)
		{
			allBodyparts[i].isKinematic = true;
		}

		lastRotAngle = tr.rotation.eulerAngles.y;

		// Starts barely glowing: the green base is scaled by the gamma-space value of the linear
		// intensity.
		currentEmission = 0.01f;
		Color baseColor = Color.green;
		Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);
		headMesh.SetColor("_EmissionColor", finalColor);
		bodyMesh.SetColor("_EmissionColor", finalColor);


		// Recorded before any damage, so later ratios read from full health.
		maxHealth = health;
	}


	/// <summary>
	/// The first idle sound is held back 25 seconds so it does not overlap the intro clips.
	/// </summary>
	public void BossAwake()
	{
		lastIdleSounds = Time.time + 25;
		StartCoroutine(AwakeProcess());
	}


	/// <summary>
	/// Waits add up to 8.5 s before the gun moves and about 11.5 s before the fight starts; LightUp
	/// runs alongside from the 4 s mark.
	/// </summary>
	IEnumerator AwakeProcess()
	{
		anim.SetTrigger("Awake");

		yield return new WaitForSeconds(0.5f);
		audioSource.PlayOneShot(startSound);

		yield return new WaitForSeconds(3.5f);
		StartCoroutine(LightUp());

		yield return new WaitForSeconds(1.5f);
		castEffect.Play();
		audioSource.PlayOneShot(powerUpSound);

		yield return new WaitForSeconds(3);
		audioSource.PlayOneShot(IdleSounds[1]);
		// Reparenting puts the floor gun in the same local space as the hand gun, so the loop can
		// compare local poses.
		gunOnFloorMoel.transform.parent = gunInHandModel.transform.parent;
		// Twenty 0.05 s steps move it toward the hand pose at 1.2 units and 100 degrees per second
		// of frame time; the models then swap wherever it ended.
		for (int i = 0; i < 20; i++)
		{
			yield return new WaitForSeconds(0.05f);
			gunOnFloorMoel.transform.localPosition = Vector3.MoveTowards(gunOnFloorMoel.transform.localPosition, gunInHandModel.transform.localPosition, 1.2f * Time.deltaTime);
			gunOnFloorMoel.transform.localRotation = Quaternion.RotateTowards(gunOnFloorMoel.transform.localRotation, gunInHandModel.transform.localRotation, 100 * Time.deltaTime);

		}

		gunInHandModel.SetActive(true);
		gunOnFloorMoel.SetActive(false);

		yield return new WaitForSeconds(2);
		shieldCollider.GetComponent<MeshRenderer>().enabled = true;

		// First shot 3 s after the intro ends, first sphere wave after 15 s.
		lastAttack = Time.time + 3;
		lastSpheresCreate = Time.time + 15;

		this.enabled = true;
	}


	/// <summary>
	/// Raises emission by 0.35 per second for 3.5 s; from 0.01 that reaches about 0.01 + 0.35 × 3.5
	/// ≈ 1.24, under the cap of 2.
	/// </summary>
	IEnumerator LightUp()
	{
		endTime = Time.time + 3.5f;

		while (Time.time < endTime)
		{
			yield return new WaitForFixedUpdate();

			currentEmission = Mathf.Min(currentEmission + 0.35f * Time.deltaTime, 2f);

			Color baseColor = Color.green;
			Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

			headMesh.SetColor("_EmissionColor", finalColor);
			bodyMesh.SetColor("_EmissionColor", finalColor);
		}
	}


	public override void Start()
	{
		base.Start();
	}


	public override void Update()
	{
		if (isDead)
		{
			return;
		}
		switch (currentPhase)
		{
			case 0:
				Phase1Behaviour();
				break;
			case 1:
				Phase2Behaviour();
				break;
			case 2:
				Phase3Behaviour();
				break;
			default:
				break;
		}

		if (isMoving)
		{
			_agent.Resume();
		}
		else
		{
			_agent.Stop();
		}

		// On an off-mesh link the jump coroutine takes over and this component disables itself
		// until EndJump turns it back on.
		if (_agent.isOnOffMeshLink)
		{
			anim.SetTrigger("Jump");
			StartCoroutine(Parabola(_agent, 2f, 0.7f));

			this.enabled = false;
		}


		// Once the delay passes, each frame has a 50% chance to play a clip; the next delay is
		// 5–10 s.
		if (IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50)
		{
			lastIdleSounds = Time.time + Random.Range(5f, 10f);

			audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
		}
	}


	public override void EndJump()
	{
		this.enabled = true;
	}


	/// <summary>
	/// Every second, casts a ray from each fight position toward the player and keeps the positions
	/// whose first hit is the player, then heads for the farthest one. If none can see the player,
	/// the previous position is kept. Example: visible positions 8 m and 15 m away → the 15 m one.
	/// </summary>
	void Phase1Behaviour()
	{
		UpdateAnimation();
		UpdateRotation();

		if (Time.time > lastSearch)
		{
			List<Transform> available = new List<Transform>();
			for (int i = 0; i < fightPositions.Length; i++)
			{
				RaycastHit hit;
				if (Physics.Raycast(fightPositions[i].position + Vector3.up, (PlayerScript.instance.tr.position - fightPositions[i].position), out hit, 100))
				{
					if (hit.collider.gameObject.CompareTag("Player"))
					{
						available.Add(fightPositions[i]);
					}
				}
			}


			float dist = 0;
			int index = -1;

			for (int i = 0; i < available.Count; i++)
			{
				// Using >= means ties go to the later entry, and with dist starting at 0 any
				// visible position qualifies.
				if (Vector3.Distance(available[i].position, PlayerScript.instance.tr.position) >= dist)
				{
					dist = Vector3.Distance(available[i].position, PlayerScript.instance.tr.position);
					index = i;

				}
			}


			if (index >= 0)
			{
				currentFightPosition = available[index];
			}

			lastSearch = Time.time + 1;
		}

		if (currentFightPosition != null)
		{
			_agent.SetDestination(currentFightPosition.position);
		}

		// Factor 4 × dt closes about 6.7% of the gap per frame at 60 fps, so aim lags a moving
		// player.
		currentAim = Vector3.Lerp(currentAim, PlayerScript.instance.tr.position + Vector3.up, 4 * Time.deltaTime);

		// The timer is not reset while casting, so a delayed shot fires as soon as the cast ends.
		if (Time.time > lastAttack && !isCreatingSpheres)
		{
			StartCoroutine(Shoot());
			lastAttack = Time.time + Random.Range(4f, 7f);
		}


		if (Time.time > lastSpheresCreate)
		{
			StartCoroutine(CreateSpheresPhase1());
			lastSpheresCreate = Time.time + Random.Range(17f, 22f);
		}
	}


	/// <summary>
	/// Turns toward the player on yaw only, at rotationSpeed degrees per second, and sends −1, 0 or
	/// 1 to the animator. A change under 0.3 degrees counts as no turn.
	/// </summary>
	void UpdateRotation()
	{
		Quaternion targetRotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
		targetRotation.eulerAngles = new Vector3(0, targetRotation.eulerAngles.y, 0);
		tr.rotation = Quaternion.RotateTowards(tr.rotation, targetRotation, rotationSpeed * Time.deltaTime);

		float angle = tr.rotation.eulerAngles.y - lastRotAngle;

		if (Mathf.Abs(angle) < 0.3f)
		{
			angle = 0;
		}
		else if (angle > 0)
		{
			angle = 1;
		}
		else
		{
			angle = -1;
		}

		lastRotAngle = tr.rotation.eulerAngles.y;

		anim.SetFloat("rotation", angle);
	}


	/// <summary>
	/// Projects the agent's next step onto the boss's right and forward axes, smooths it over about
	/// 0.15 s and divides by frame time to get the Direction and Speed parameters.
	/// </summary>
	void UpdateAnimation()
	{
		Vector3 worldDeltaPosition = _agent.nextPosition - transform.position;

		float dx = Vector3.Dot(transform.right, worldDeltaPosition);
		float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
		Vector2 deltaPosition = new Vector2(dx, dy);

		// Low-pass filter the deltaMove
		float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
		smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);

		// Update velocity if delta time is safe
		if (Time.deltaTime > 1e-5f)
			velocity = smoothDeltaPosition / Time.deltaTime;

		// Walks only when fast enough and farther than the agent radius from the destination, so
		// the walk stops on arrival.
		bool shouldMove = velocity.magnitude > 0.5f && _agent.remainingDistance > _agent.radius;

		// Update animation parameters
		anim.SetBool("move", shouldMove);
		anim.SetFloat("Direction", velocity.x);
		anim.SetFloat("Speed", velocity.y);
	}


	void OnAnimatorMove()
	{
		// Update postion to agent position
		tr.position = _agent.nextPosition;
	}


	/// <summary>
	/// Aims up to ±0.5 per axis off currentAim. With no ray hit within 100 units, no projectile
	/// spawns, though the animation and sound still play. The projectile flies at 150 units per
	/// second to the hit point. The player takes 20 damage only if that point lies within 1 unit of
	/// the chest.
	/// </summary>
	IEnumerator Shoot()
	{
		Vector3 aim = currentAim + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));


		anim.SetTrigger("Attack");
		audioSource.PlayOneShot(shootSound);
		RaycastHit hit;
		if (Physics.Raycast(spawmPoint.position, aim - spawmPoint.position, out hit, 100))
		{
			GameObject newProj = Instantiate(projectile, spawmPoint.position, spawmPoint.rotation) as GameObject;
			newProj.transform.LookAt(hit.point);
			while (Vector3.Distance(newProj.transform.position, hit.point) > 0.3f)
			{
				newProj.transform.position = Vector3.MoveTowards(newProj.transform.position, hit.point, 150 * Time.deltaTime);
				yield return new WaitForEndOfFrame();
			}
			Instantiate(Impact, hit.point, Quaternion.identity);

			if (Vector3.Distance(hit.point, PlayerScript.instance.tr.position + Vector3.up) < 1f)
			{
				PlayerScript.instance.SendMessage("Damage", 20f, SendMessageOptions.DontRequireReceiver);
			}

			// The projectile lingers a second at the hit point before removal.
			yield return new WaitForSeconds(1);

			Destroy(newProj);
		}

		yield return new WaitForEndOfFrame();
	}


	/// <summary>
	/// Holds the boss still for 2 s (0.5 + 1.5). It spawns 5–7 spheres, or 3–4 on difficulty 0,
	/// since the integer Random.Range excludes its upper bound. Each sphere appears within 2.5
	/// units sideways and 3.5–5.5 above the feet.
	/// </summary>
	IEnumerator CreateSpheresPhase1()
	{
		castEffect.Play();
		anim.SetTrigger("CastSpell");
		isMoving = false;
		isCreatingSpheres = true;

		yield return new WaitForSeconds(0.5f);

		int amount = Random.Range(5, 8);

		if (LevelManagerBase.instance.currentDifficulty == 0)
		{
			amount = Random.Range(3, 5);
		}


		for (int i = 0; i < amount; i++)
		{
			StartCoroutine(CreateSphereEffect(tr.position + new Vector3(Random.Range(-2.5f, 2.5f), 2 + Random.Range(1.5f, 3.5f), Random.Range(-2.5f, 2.5f)), 1.5f, 3.5f));
		}

		yield return new WaitForSeconds(1.5f);

		isMoving = true;
		isCreatingSpheres = false;
	}


	/// <summary>
	/// Plays the effect at once, then after timeCreation creates the sphere and sets its speed; it
	/// keeps running after the cast that started it ends.
	/// </summary>
	IEnumerator CreateSphereEffect(Vector3 position, float timeCreation, float speedS)
	{
		Instantiate(createSphereEffectPrefab, position, Quaternion.identity);

		yield return new WaitForSeconds(timeCreation);

		GameObject newE = Instantiate(spherePrefab, position, Quaternion.identity) as GameObject;
		BossHomingEnergy be = newE.GetComponent<BossHomingEnergy>();
		be.speed = speedS;
	}


	/// <summary>
	/// Damage has already sent the agent to a tower, so nothing happens until the boss is within 1
	/// unit of it. Then it turns, casts every 5–7 s, shoots every 6–8 s and returns to speed 3.5.
	/// </summary>
	void Phase2Behaviour()
	{
		if (Vector3.Distance(tr.position, TowerPlaces[currentTowerPlace].position) < 1f)
		{
			UpdateRotation();
			UpdateAnimation();

			if (Time.time > lastSpheresCreate)
			{
				StartCoroutine(CreateSpheresPhase2());
				lastSpheresCreate = Time.time + Random.Range(5f, 7f);
			}

			if (!fireActivated)
			{
				fireActivated = true;

				fireCollider.enabled = true;
				fireParticle.Play();
				fireCollider.gameObject.GetComponent<AudioSource>().Play();
			}

			currentAim = Vector3.Lerp(currentAim, PlayerScript.instance.tr.position + Vector3.up, 4 * Time.deltaTime);

			if (Time.time > lastAttack && !isCreatingSpheres)
			{
				StartCoroutine(Shoot());
				lastAttack = Time.time + Random.Range(6f, 8f);
			}

			_agent.speed = 3.5f;
		}
	}


	/// <summary>
	/// Phase 1 wave: 3–5 spheres spread ±5.5 units, 1.5–4.5 above the feet.
	/// </summary>
	IEnumerator CreateSpheresPhase2()
	{
		castEffect.Play();
		anim.SetTrigger("CastSpell");
		isMoving = false;
		isCreatingSpheres = true;

		yield return new WaitForSeconds(0.5f);

		int amount = Random.Range(3, 6);


		for (int i = 0; i < amount; i++)
		{
			StartCoroutine(CreateSphereEffect(tr.position + new Vector3(Random.Range(-5.5f, 5.5f), 2 + Random.Range(-0.5f, 2.5f), Random.Range(-5.5f, 5.5f)), 1.5f, 3.5f));
		}

		yield return new WaitForSeconds(1.5f);

		isMoving = true;
		isCreatingSpheres = false;
	}


	/// <summary>
	/// No line-of-sight test here, so the boss heads for the fight position farthest from the
	/// player and neither turns nor shoots. Single spheres form at a random phase-3 place every
	/// 0.5–1 s, each taking 2 s and moving at 2.5.
	/// </summary>
	void Phase3Behaviour()
	{
		UpdateAnimation();

		if (Time.time > lastSearch)
		{
			List<Transform> available = new List<Transform>();
			for (int i = 0; i < fightPositions.Length; i++)
			{
				available.Add(fightPositions[i]);

			}


			float dist = 0;
			int index = -1;

			for (int i = 0; i < available.Count; i++)
			{
				if (Vector3.Distance(available[i].position, PlayerScript.instance.tr.position) >= dist)
				{
					dist = Vector3.Distance(available[i].position, PlayerScript.instance.tr.position);
					index = i;

				}
			}


			if (index >= 0)
			{
				currentFightPosition = available[index];
			}

			lastSearch = Time.time + 1;
		}

		if (currentFightPosition != null)
		{
			_agent.SetDestination(currentFightPosition.position);
		}

		if (Time.time > lastSpheresCreate)
		{
			StartCoroutine(CreateSphereEffect(spheresPhase3Place[Random.Range(0, spheresPhase3Place.Length)].position, 2f, 2.5f));
			lastSpheresCreate = Time.time + Random.Range(0.5f, 1f);
		}

	}


	public override void OnAggro()
	{
		base.OnAggro();
	}

	public override void Subdual(float time)
	{
		base.Subdual(time);

	}

	/// <summary>
	/// Left empty, so slowing effects do not affect the boss.
	/// </summary>
	public override void SubdualSlow(float time)
	{
	}

	public override void FightBehaviour()
	{
		base.FightBehaviour();
	}

	public override void Damage(float amount)
	{

		// A disabled boss takes no damage, which covers the intro, jumps and death.
		if (!enabled)
		{
			return;
		}

		//Double damage with weapon IDs 3 and 5
		if (PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 3 || PlayerScript.instance.m_Player.CurrentWeaponID.Get() == 5)
		{

			// On difficulty 0, a hit when the player is below 75 health has a 50% chance to drop
			// three health pickups.
			if (Random.Range(0f, 100f) < 50f && PlayerScript.instance.m_Player.Health.Get() < 75f && LevelManagerBase.instance.currentDifficulty == 0)
			{
				for (int i = 0; i < 3; i++)
				{
					Vector3 targetPos = tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));

					GameObject newAmmo = Instantiate(LevelManagerBase.instance.healthDrop, tr.position + new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
					StartCoroutine(LevelManagerBase.instance.DropAnimation(newAmmo.transform, targetPos));
				}
			}

			amount *= 2;
			// Defaults to 2; any weapon under 25% ammo rerolls it to 1–3, and the last reroll
			// wins.
			int drops = 2;
			List<int> ammoIndex = new List<int>();
			// Drop ammo for owned weapons whose ammo is low
			for (int i = 0; i < PlayerScript.instance.weapons.Length; i++)
			{
				if (PlayerScript.instance.weapons[i].have)
				{
					float ratio = ((float)PlayerScript.instance.weapons[i].ammoTotal / (float)PlayerScript.instance.weapons[i].maxAmmo);
					if (ratio < 0.6f)
					{
						ammoIndex.Add(i);
						if (ratio < 0.5f)
						{
							ammoIndex.Add(i);
						}
						if (ratio < 0.25f)
						{
							ammoIndex.Add(i);
							drops = Random.Range(1, 4);
						}
					}
				}
			}

			if (ammoIndex.Count > 0)
			{
				for (int i = 0; i < drops; i++)
				{
					Vector3 targetPos = tr.position + new Vector3(Random.Range(-1f, 1f), 0.5f, Random.Range(-1f, 1f));
					GameObject newAmmo = Instantiate(LevelManagerBase.instance.ammoDrop[ammoIndex[Random.Range(0, ammoIndex.Count)]], tr.position + new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
					StartCoroutine(LevelManagerBase.instance.DropAnimation(newAmmo.transform, targetPos));
				}
			}

		}


		base.Damage(amount);

		// Phases change only when health lands inside a window. Example with 1000 max: 780 sends
		// phase 0 to the tower, 580 brings it back, 380 goes to the tower again and 80 starts the
		// final phase. A hit that jumps past a window leaves the phase unchanged.
		if (health >= 0.75f * maxHealth && health <= 0.80f * maxHealth || health >= maxHealth * 0.35f && health <= maxHealth * 0.40f)
		{
			if (currentPhase == 0)
			{
				currentPhase = 1;
				currentTowerPlace = Random.Range(0, TowerPlaces.Length);
				_agent.SetDestination(TowerPlaces[currentTowerPlace].position);
				_agent.speed = 6;
			}
		}

		if (health >= maxHealth * 0.55f && health <= maxHealth * 0.60f && currentPhase == 1)
		{
			currentPhase = 0;
			fireCollider.enabled = false;
			fireActivated = false;
			fireParticle.Stop();
			fireCollider.gameObject.GetComponent<AudioSource>().Stop();
			floorFire.playerisHere = false;
		}

		if (health >= maxHealth * 0.05f && health <= maxHealth * 0.10f && currentPhase == 1)
		{
			currentPhase = 2;
			fireCollider.enabled = false;
			fireActivated = false;
			fireParticle.Stop();
			fireCollider.gameObject.GetComponent<AudioSource>().Stop();
			floorFire.playerisHere = false;

			_agent.speed = 6;

			// The final phase drops the shield and enables the limb colliders so hits reach the
			// body.
			shieldActive = false;
			shieldCollider.SetActive(false);

			for (int i = 0; i < allBodyparts.Length; i++)
			{
				allBodyparts[i].GetComponent<Collider>().enabled = true;
			}

		}

		InterfaceController.instance.bossHealth.value = (health / maxHealth);
	}


	/// <summary>
	/// Runs once and only while enabled. It stops the animator so the ragdoll coroutine takes over,
	/// shuts down the agent, notifies the manager and drops the energy gun. It then explodes every
	/// homing sphere in the scene and removes body parts by death type.
	/// </summary>
	public override void Death()
	{
		if (!isDead)
		{
			if (enabled)
			{
				health = 0;

				anim.enabled = false;

				isDead = true;

				StartCoroutine(DeathEffectRB());
				StartCoroutine(Destroy());
				if (_agent.enabled)
				{
					_agent.Stop();
				}

				_agent.enabled = false;
				this.enabled = false;
				manager.BossDied();

				Instantiate(energyGunPickup, tr.position + Vector3.up, Quaternion.identity);

				BossHomingEnergy[] allSpheres = GameObject.FindObjectsOfType<BossHomingEnergy>();
				for (int i = 0; i < allSpheres.Length; i++)
				{
					allSpheres[i].Explode();

				}

				switch (deathType)
				{
					case DamageType.shotgun:
						for (int i = 0; i < decapitateBodyParts.Length; i++)
						{
							// A shotgun kill removes only the first part within 0.3 units of
							// explosionPlace.
							if (Vector3.Distance(explosionPlace, decapitateBodyParts[i].transform.position) < 0.3f)
							{
								decapitateBodyParts[i].Destroy(decapitateBodyParts[i].transform.position, -tr.forward, Quaternion.identity);
								break;
							}
						}

						break;
					case DamageType.explosion:
						for (int i = 0; i < decapitateBodyParts.Length; i++)
						{
							// An explosion kill removes each part with a 50% chance.
							if (Random.Range(0f, 100f) < 50f)
							{
								decapitateBodyParts[i].Destroy(decapitateBodyParts[i].transform.position, -tr.forward, Quaternion.identity);
							}
						}
						break;
					default:
						break;
				}

				gameObject.BroadcastMessage("DeactivateBigCollider", SendMessageOptions.DontRequireReceiver);
			}
		}
	}


	public override void HitReaction(LimbType type)
	{
		base.HitReaction(type);

		// Hurt sounds play only after the shield is down, with a 75% chance and at most once every
		// 1.5 s.
		if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 75f && Time.time > lastHurtSound && !shieldActive)
		{
			lastHurtSound = Time.time + 1.5f;

			audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
		}
	}


	public override void HeavyHitReaction(LimbType type)
	{
		base.HeavyHitReaction(type);

		if (hurtSounds.Length > 0 && Random.Range(0f, 100f) < 75f && Time.time > lastHurtSound && !shieldActive)
		{
			lastHurtSound = Time.time + 1.5f;

			audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
		}
	}
}
