/*
 * Drives a melee dog that chases the player on the navmesh and bites at close range.
 * FightBehaviour re-aims the agent while moveOnPath is on. When no damage animation plays and the
 * player is within attackRange, it starts AttackRoutine and turns toward the player; the routine
 * controls moveOnPath and isAttacking until it ends. Death is delayed: Death starts DP once, and
 * DP sets isDead 0.3 s later, starts DeathEffectRB and Destroy, and reports to the level manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random=UnityEngine.Random;
using UnityEngine.AI;

[RequireComponent (typeof (NavMeshAgent))]
[RequireComponent (typeof (AudioSource))]
public class DogAi : BaseEnemy
{
	public bool SpeedRotationCorrection;
	public AudioClip[] idleSounds;
	public AudioClip[] attackSounds;
	private float lastIdleSounds = 0;
	public AudioSource audioSource;
	private float lastDodge = 0;
	private bool isAttacking = false;
	private float lastChangePath;


	public float attackPreAnim;
	public float attackPostAnim;
	public Transform bitePoint; 
	bool deadCor;

	public float damage = 8;
	public float maxAttackRange = 40f;
	private List<int> DamageAnimStates = new List<int>();
	public float rotationSpeed = 240f;
	private bool moveOnPath = true;
	public float attackRange = 2.5f;
	
	public override void Awake (){
		base.Awake();
		tr = transform;
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		for (int i = 0; i < allBodyparts.Length; i++)
		{
			allBodyparts[i].isKinematic = true;
		}
	}
	
	public override void Start () {
		base.Start();
		DamageAnimStates.Add(Animator.StringToHash("Base Layer.DamageOnRun"));
	}
			
	public override void Update (){
		if(!isDead)
		{
			base.Update();
			UpdateAnimation();
			// The dog does not jump while hurt; a jump disables this component until EndJump.
			if(_agent.isOnOffMeshLink && !DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
			{
				anim.SetTrigger("Jump");
				StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
				moveOnPath = false;
				enabled = false;
			}
			if(SpeedRotationCorrection){
				// Faster running turns more slowly: at 5 units/s the angular speed is 400 − 200 =
				// 200°/s, and at 10 units/s it reaches 0.
				_agent.angularSpeed = 400f - _agent.velocity.magnitude*40;
			}

			if (aggro && idleSounds.Length > 0 && Time.time > lastIdleSounds 
			    && Random.Range(0f, 100f) < 50f){
				lastIdleSounds = Time.time + Random.Range(5f, 10f);
				audioSource.PlayOneShot(idleSounds[Random.Range(0, idleSounds.Length)]);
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
	
	
	public override void FightBehaviour (){
		base.FightBehaviour();
		
			
		if(moveOnPath)//если есть путь до игрока то бежать по пути
		{
			if (Time.time > lastChangePath){//путь до игрока вычисляется каждые 0.2с
				lastChangePath = Time.time + 0.2F;
				_agent.SetDestination (PlayerScript.instance.tr.position);
				
			}

		}

		// A playing damage animation blocks both attacking and turning.
		if(!DamageAnimStates.Contains(anim.GetCurrentAnimatorStateInfo(0).nameHash))
		{
			if (Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < attackRange )
			{
				
				if ((Time.time > lastAttack )
				    && Quaternion.Angle(tr.rotation, Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position)) < 30)
				{		

					StartCoroutine(AttackRoutine());
					lastAttack = Time.time + attackCooldown + Random.Range(-0.5f, 1.5f);
				}
				
				// rotate to player
				
				if(!isAttacking){
					Quaternion rotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
					rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0);
					tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, rotationSpeed * Time.deltaTime);
				}
				else{
					Quaternion rotation = Quaternion.LookRotation(PlayerScript.instance.tr.position - tr.position);
					rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0);
					// During a bite, turning drops to 80°/s.
					tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, 80 * Time.deltaTime);
				}
				
				
			}
		}
		
	}
		
		
		/// <summary>
		/// One bite: stops the agent and waits attackPreAnim. If hurt by then, it frees movement
		/// early and deals no damage; otherwise it waits 0.2 s more and hits when the player is
		/// within attackRange of bitePoint and within 45° of the facing.
		/// </summary>
		IEnumerator AttackRoutine()
		{
			anim.SetTrigger("Attack1");
			moveOnPath = false;
			_agent.Stop();
			
			isAttacking = true;
			
			if (attackSounds.Length > 0){
				audioSource.PlayOneShot(attackSounds[Random.Range(0, attackSounds.Length)]);
			}
			
			yield return new WaitForSeconds(attackPreAnim);
			if(!isDead)
			{
				if(DamageAnimStates.Contains (anim.GetCurrentAnimatorStateInfo(0).nameHash))
				{
					moveOnPath =  true;
					isAttacking = false;
					_agent.Resume();
					yield return new WaitForSeconds(0.2f);
				}
				else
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
				}
				// Both branches wait attackPostAnim here, so the hurt branch resets the flags and
				// resumes the agent a second time.
				yield return new WaitForSeconds(attackPostAnim);
				if(!isDead)
				{
					moveOnPath =  true;
					isAttacking = false;
					_agent.Resume();
				}
			}
			
		}

		public override void Damage(float amount){
			base.Damage(amount);
		}
		
		public override void Death ()
		{
			// deadCor lets repeated calls, such as further hits during the 0.3 s delay, start DP
			// only once.
			if (!deadCor)
			{
				deadCor=true;
				anim.SetBool("Dead", true);
				// Disabling the component stops Update at once, before isDead is set.
				this.enabled=false;
				_agent.Stop();
				StartCoroutine(DP());
			}
		}
		
		/// <summary>
		/// Any decapitation, whatever the limb type, goes straight to Death.
		/// </summary>
		public override void DecapitateReaction(LimbType type){
			Death();
		}
	
		IEnumerator DP()
		{
			yield return new WaitForSeconds(0.3f);
			// Health is forced to 0, whatever remained, when the death takes effect.
			health = 0;
			anim.enabled=false;
			isDead = true;
			
			StartCoroutine(DeathEffectRB());
			
			StartCoroutine(Destroy());
			// Stop is called only on an enabled agent, before the agent is disabled.
			if (_agent.enabled)
				_agent.Stop();
			_agent.enabled = false;
			this.enabled = false;
			LevelManagerBase.instance.EnemyDied(this);

		}
	
		public override void OnAggro()
		{
			base.OnAggro();
			lastAttack = Time.time + attackCooldown + Random.Range(-2.5f, 0.5f);
		}
		
		public override void HitReaction(LimbType type){
			base.HitReaction(type);
		}
}
