/*
 * Drives a melee enemy that chases the player on the navmesh, leaps at them in a timed charge from
 * mid range, and strikes at close range. FightBehaviour picks between following the path, starting
 * ChargeRoutine and starting AttackRoutine. The coroutines share the flags isCharging, isAttacking
 * and moveOnPath with it, and clearing moveOnPath stops FightBehaviour from re-routing the agent.
 * Off-mesh links hand motion to Parabola with the component disabled until EndJump. A playing
 * damage animation slows the chase, blocks new charges and attacks, and cuts a charge's flight
 * short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
public class BruteSoldierAi : BaseEnemy {
		public AudioClip[] IdleSounds;
		public AudioClip[] AgroSounds;
		public AudioClip[] AttackSounds;
		public AudioClip[] chargeSounds;
		public AudioClip[] hurtSounds;
		public AudioClip[] deathSounds;
		public AudioClip blastSound;
		public AudioSource audioSource;
		private float lastIdleSounds = 0;
		private float lastHurtSound;
		private float lastCharge;
		private float lastDodge = 0;
		private bool isAttacking = false;
		private float lastChangePath;
		private float lastFastAttack = 0;
		private bool isCharging = false;
		public float damage = 8;
		public float maxAttackRange = 40f;
		public TrailRenderer trail1;
		public TrailRenderer trail2;
		public ParticleSystem blast;
		public float attackPreAnim;
		public float attackPostAnim;
		public Transform bitePoint; 
		/// <summary>
		/// Full-path hashes of Animator states that count as being hurt; filled in Start and
		/// compared with layer 0's current state hash.
		/// </summary>
		private List<int> DamageAnimStates = new List<int>();
		public float rotationSpeed = 240f;
		private bool moveOnPath = true;
		public float attackRange = 2.5f;
		public float chargeSpeed = 6f;
		/// <summary>
		/// Upward speed at the start of a charge as a fraction of the distance to the landing
		/// point; e.g. 10 units × 0.3 gives 3 units per second.
		/// </summary>
		public float startHeightKoef = 0.3f;
		/// <summary>
		/// Amount per second by which that upward speed shrinks, stopping at zero.
		/// </summary>
		public float gravityKoef = 0.7f;
	
		public override void Awake ()
		{				
			base.Awake();
			tr = transform;
			_agent = GetComponent<NavMeshAgent>();
			anim = GetComponentInChildren<Animator>();
			
			// Body part rigidbodies start kinematic, so physics forces do not move them while the
			// animation runs.
			for (int i=0;i<allBodyparts.Length;i++){
				allBodyparts[i].isKinematic = true;
			}
		}

		public override void Start(){
			base.Start();
			DamageAnimStates.Add(Animator.StringToHash("Base Layer.Damage"));
		}

		public override void Update (){
			if(!isDead)
			{
				base.Update();
				UpdateAnimation();
				// Jumping disables this component, so Update does not run and the trigger is not
				// fired again until EndJump.
				if(_agent.isOnOffMeshLink){
					anim.SetTrigger("Jump");
					StartCoroutine(Parabola(_agent, 2.0f, 0.75f));
					moveOnPath = false;
					enabled = false;
				}
				// Idle sounds play only while aggro, once the 5–10 s window has passed and on a
				// 50% roll; a failed roll is tried again on the next frame.
				if (aggro && IdleSounds.Length > 0 && Time.time > lastIdleSounds && Random.Range(0f, 100f) < 50f ){
					lastIdleSounds = Time.time + Random.Range(5f, 10f);
					audioSource.PlayOneShot(IdleSounds[Random.Range(0, IdleSounds.Length)]);
				}
			}
		}
		
		public override void EndJump(){
			moveOnPath =  true;
			enabled = true;
		}
		
		void UpdateAnimation(){
			anim.SetFloat("Speed", _agent.velocity.magnitude);
		}
		
		public override void FightBehaviour(){
			base.FightBehaviour();
			
			if(moveOnPath){//если есть путь до игрока то бежать по пути
				if (Time.time > lastChangePath){//путь до игрока вычисляется каждые 0.2с
					lastChangePath = Time.time + 0.2F;
					_agent.SetDestination(PlayerScript.instance.tr.position);
				}
				// charge from distance 
				if(Vector3.Distance(tr.position,PlayerScript.instance.tr.position)>6f 
				&& Vector3.Distance(tr.position,PlayerScript.instance.tr.position)<10f 
				&& Time.time > lastCharge)
				{
					// A charge starts only when the player is 6–10 units away, the charge cooldown
					// from OnAggro or the last charge has passed, and no damage animation plays.
					if (!DamageAnimStates.Contains (anim.GetCurrentAnimatorStateInfo (0).nameHash))
					{
						// ChargeRoutine runs up to its first yield at once, so the agent is
						// already off and isCharging is set before the trigger fires.
						StartCoroutine(ChargeRoutine());
						anim.SetTrigger("Charge");
						lastCharge=Time.time+Random.Range(9f,12f);
						if (chargeSounds.Length > 0){
							audioSource.PlayOneShot(chargeSounds[Random.Range(0, chargeSounds.Length)]);
						}
					}
						
				}
				// While hurt the chase slows to 60% of standartSpeed; e.g. 5 becomes 3.
				if(DamageAnimStates.Contains (anim.GetCurrentAnimatorStateInfo(0).nameHash)){
					_agent.speed=standartSpeed*0.6f;
				}
				else{
					_agent.speed=standartSpeed;
				}
			}
		
			// This block also runs while moveOnPath is off, as during an attack, so the brute
			// keeps turning toward the player.
			if(Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < attackRange && !isCharging)
			{
				if(!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
				{
					// The facing test uses a LookRotation that keeps pitch, so a height difference
					// between brute and player adds to the 30° angle.
					if((Time.time > lastAttack )
					&& Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 30
					&& !isAttacking && !isCharging)
					{				
						StartCoroutine(AttackRoutine());
						// The next attack comes 0.5 s before to 1.5 s after attackCooldown; e.g. a
						// cooldown of 2 gives 1.5–3.5 s.
						lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
						if (AttackSounds.Length > 0 && Random.Range(0f, 100f) < 75f){
							audioSource.PlayOneShot(AttackSounds[Random.Range(0, AttackSounds.Length)]);
						}
					}
					
					if(!isAttacking){
						Quaternion rotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
						// Keeping only yaw keeps the body upright when the player stands higher or
						// lower.
						rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0);
						tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, rotationSpeed * Time.deltaTime);
					}
					else{
						Quaternion rotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
						rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0);
						// During an attack the turn is capped at 160°/s instead of rotationSpeed.
						tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, 160 * Time.deltaTime);
					}
				}
			}
			
		}
	
		/// <summary>
		/// Flies the brute toward where the player is heading, deals landing damage within 4 units,
		/// then holds it until 2 s after the start before chasing resumes.
		/// </summary>
		IEnumerator ChargeRoutine()
		{
			isCharging=true;
			moveOnPath=false;
			// With the agent off, the transform can be moved directly; each exit path turns the
			// agent back on.
			_agent.enabled=false;
			trail1.enabled=true;
			trail2.enabled=true;
			// The target leads the player by 0.3 s of their velocity and then snaps to the nearest
			// navmesh point within 5 units in any area, if one exists.
			Vector3 playerLook=PlayerScript.instance.tr.position + PlayerScript.instance.m_Player.Velocity.Get()*0.3f;
			NavMeshHit NavHit;
			if(NavMesh.SamplePosition(playerLook,out NavHit, 5f,-1)){
				playerLook=NavHit.position;
			}
			// Worked example: 8 units away × 0.3 gives 2.4 units/s of lift, which falls by 0.7 per
			// second. Height is only ever added here; any drop comes from MoveTowards pulling
			// toward the target's height.
			float startHeight=Vector3.Distance(playerLook,new Vector3(tr.position.x,tr.position.y,tr.position.z))*startHeightKoef;
			float endTime = Time.time + 2f;
			float neartime=Time.time+0.8f;
			Quaternion rotation= Quaternion.Euler(0, Quaternion.LookRotation(playerLook - tr.position).eulerAngles.y, 0);
			// The flight ends on arrival, or at the 2 s limit at the latest.
			while(Vector3.Distance(tr.position,playerLook)>0.13f && (Time.time<neartime || Time.time<endTime))
			{
				tr.position=Vector3.MoveTowards(tr.position,playerLook,chargeSpeed*Time.deltaTime);
				tr.position+=new Vector3(0,startHeight*Time.deltaTime,0);
				startHeight=Mathf.Max(0,startHeight-gravityKoef*Time.deltaTime);
				tr.rotation=Quaternion.RotateTowards(tr.rotation,rotation,200*Time.deltaTime);
				// Being hurt mid-flight restores the agent and flags at once. It still falls
				// through to the blast, the damage check and the wait below.
				if(DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
				{
					lastFastAttack=Time.time+1.5f;
					_agent.enabled=true;
					moveOnPath=true;
					isCharging=false;
					lastAttack=Time.time+Random.Range(0.5f,1.5f);
					break;
				}					
				// Waiting one frame's duration resumes the loop about once per frame.
				yield return new WaitForSeconds(Time.deltaTime);
			}
			trail1.enabled=false;
			trail2.enabled=false;
			blast.Play();
			audioSource.PlayOneShot(blastSound);
			// Landing damage names the brute's transform as its source and reaches 4 units, more
			// than attackRange's default of 2.5.
			if(Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < 4)
			{
				PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(damage, tr,vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
			}
			// A quick arrival still waits until the full 2 s have passed before recovering.
			while(Time.time<endTime)
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
			lastFastAttack=Time.time+1.5f;
			_agent.enabled=true;
			moveOnPath=true;
			isCharging=false;
			// After a charge the next close attack can come in 0.5–1.5 s.
			lastAttack=Time.time+Random.Range(0.5f,1.5f);
		}

		/// <summary>
		/// Plays one strike. It stops the agent and waits attackPreAnim plus 0.2 s, then hurts the
		/// player if they are within attackRange of bitePoint and within 45° of the facing. After
		/// attackPostAnim it restores movement; if the brute dies in between, the flags stay as
		/// they are.
		/// </summary>
		IEnumerator AttackRoutine()
		{
			anim.SetTrigger("Attack");
			moveOnPath = false;
			
			if (_agent.enabled){
				_agent.Stop();
			}
			
			isAttacking = true;
			
			yield return new WaitForSeconds(attackPreAnim);
			if(!isDead)
			{
				yield return new WaitForSeconds(0.2f);
				if(Vector3.Distance(bitePoint.position, PlayerScript.instance.tr.position) < attackRange)
				{
					float angle=Vector3.Angle(tr.forward, (PlayerScript.instance.tr.position - tr.position));
					if(angle < 45)
					{		
						PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(damage, bitePoint,vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
					}
				}
				yield return new WaitForSeconds(attackPostAnim);
				if(!isDead)
				{
					moveOnPath =  true;
					isAttacking = false;
					if (_agent.enabled){
						_agent.Resume();
					}
				}
			}			
		}
		
		public override void Damage (float amount) {
			base.Damage(amount);
			// Hurt sounds play on a 50% roll, at most once every 2 s, and not when base.Damage has
			// set isDead.
			if(!isDead && hurtSounds.Length > 0 && Random.Range(0f,100f) < 50f && Time.time > lastHurtSound){
				lastHurtSound=Time.time+2f;
				audioSource.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
			}
		}
		
		public override void Death(){
			// A repeated call (isDead already set by base.Death) plays no second death sound.
			if (isDead)
				return;
			base.Death();

			// The death sound plays only while haveHead is true.
			if (deathSounds.Length > 0 && haveHead){
				audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
			}
		}

		public override void OnAggro(){
			base.OnAggro();
			// After aggro the first attack waits attackCooldown minus 2.5 to plus 0.5 s, and the
			// first charge waits 0.5–2.5 s.
			lastAttack = Time.time + attackCooldown + Random.Range(-2.5f, 0.5f);
			lastCharge=Time.time+Random.Range(0.5f,2.5f);
			if (AgroSounds.Length > 0 && Random.Range(0f, 100f) < 60f ){
				audioSource.PlayOneShot(AgroSounds[Random.Range(0, AgroSounds.Length)]);
			}
			
			// Pushes the first idle sound 5–10 s past aggro.
			lastIdleSounds = Time.time + Random.Range(5f, 10f);
		}
		
		public override void HitReaction(LimbType type){
			base.HitReaction(type);

		}

		/// <summary>
		/// Replaces the base coroutine with a single 0.1 s wait.
		/// </summary>
		public override IEnumerator LegDecapitation () {
			yield return new WaitForSeconds(0.1f);
		}
}
