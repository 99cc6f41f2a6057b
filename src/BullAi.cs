/*
 * Drives a charging enemy that follows a path toward the player until it has a near-straight run,
 * then charges along its own facing. FightBehaviour switches on isCharging. Outside a charge it
 * tests distance, path shape and facing; during one it steers slightly and slows when the player
 * is off-axis. The run ends through PauseAfterCharge when speed drops or a wall is met.
 * chargeCollider is on only during the run, where BullCollisionTrigger uses it to deal hits, and
 * isPaused keeps the ending from starting twice.
 */
using UnityEngine;
using System.Collections;
using Random=UnityEngine.Random;
using UnityEngine.AI;

[RequireComponent (typeof (NavMeshAgent))]
[RequireComponent (typeof (AudioSource))]
public class BullAi : BaseEnemy
{
	private float lastJump;
	private float lastDodge = 0;
	private bool isAttacking = false;
	private float lastChangePath;

	public float damage = 8;
	public float maxAttackRange = 40f;
	[HideInInspector]
	public bool isCharging;
	[HideInInspector]
	public Collider chargeCollider;
	public float rotationSpeed = 240f;
	public Vector3 chargePos;
	bool isPaused;
	private bool moveOnPath = true;
	public float chargeSpeed = 7;

	
	public override void Awake (){
		base.Awake();
		tr = transform;
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		for (int i = 0; i < allBodyparts.Length; i++){
			allBodyparts[i].isKinematic = true;
		}
	}

	public override void Start () {
		base.Start();
	}
			
	public override void Update (){
		if(!isDead)
		{
			base.Update();
		}
	}
	

	public override void FightBehaviour (){
		base.FightBehaviour();
		if(!isCharging){
			NavMeshPath path = new NavMeshPath();
			_agent.CalculatePath(PlayerScript.instance.tr.position, path);
			float distance = Vector3.Distance(tr.position, PlayerScript.instance.tr.position);
			float angle=Vector3.Angle(tr.forward,PlayerScript.instance.tr.position-tr.position);
			// A clear run needs the player within 30 units, a complete path no more than 1.5
			// longer than the straight distance, and the player within 15° of the facing. E.g. 20
			// units straight with a 20.8 path qualifies.
			if(distance<30 && path.status==NavMeshPathStatus.PathComplete && Mathf.Abs(PathLength(path)-distance)<1.5f && angle<15)//can see player
			{
				chargePos=PlayerScript.instance.tr.position;
				isCharging=true;
				// Each charge starts at 14 whatever value chargeSpeed had, and is then run down.
				chargeSpeed=14;
				_agent.Stop();
				chargeCollider.enabled=true;
			}
			else
			{
				_agent.Resume();
				_agent.SetDestination (PlayerScript.instance.tr.position);
			}
			anim.SetFloat ("Speed", _agent.velocity.magnitude);
		}
		else
		{
			float angle=Vector3.Angle(tr.forward,PlayerScript.instance.tr.position-tr.position);
			float distance = Vector3.Distance(tr.position, PlayerScript.instance.tr.position);
			// Steering at 30°/s happens only while the player is ahead and more than 3 units away,
			// so at close range the bull runs straight.
			if(angle<15f&&distance>3f)
			{
				chargePos=PlayerScript.instance.tr.position;
				Quaternion rotation = Quaternion.LookRotation(chargePos - tr.position);
				rotation.eulerAngles = new Vector3(0f, rotation.eulerAngles.y, 0);
				tr.rotation = Quaternion.RotateTowards(tr.rotation, rotation, 30 * Time.deltaTime);
			}
			if(angle>15){
				// Off-axis the run loses 3.5 speed per second. From 14 it drops below 8 (Stop
				// animation) after about 1.7 s and below 5 (pause) after about 2.6 s.
				chargeSpeed=Mathf.Max(0,chargeSpeed-3.5f*Time.deltaTime);
			}
			// Move shifts the agent directly along its facing, with no path, while keeping it on
			// the navmesh.
			_agent.Move(tr.forward.normalized*chargeSpeed*Time.deltaTime);
			anim.SetFloat ("Speed", chargeSpeed);
			NavMeshHit NavHit;
			// No navmesh within 1 unit, one unit ahead, is treated as hitting a wall, once: not
			// again while the pause after it runs.
			if(!isPaused && !NavMesh.SamplePosition(tr.forward+tr.position,out NavHit, 1f,-1)){
				CollideWithWall();
			}
			if(chargeSpeed<8 && !isPaused)
			{
				anim.SetBool("Stop",true);
			}
			if(chargeSpeed<5 && !isPaused)
			{
				StartCoroutine(PauseAfterCharge());
			}
		}
		// Off-mesh jumps happen at most once every 3 s.
		if(_agent.isOnOffMeshLink && Time.time > lastJump){
			lastJump=Time.time+3f;
			anim.SetTrigger("Jump");
			StartCoroutine(Parabola(_agent, 2.0f, 0.7f));
			moveOnPath = false;
			enabled = false;
		}
		
	}
			
	public override void EndJump(){
		moveOnPath =  true;
		enabled = true;
	}
	
	/// <summary>
	/// Ends a charge: speed and the hit collider go off at once, the Stop flag clears after 0.5 s,
	/// and chasing resumes 2.5 s in.
	/// </summary>
	IEnumerator PauseAfterCharge()
	{
		isPaused=true;
		chargeCollider.enabled=false;
		chargeSpeed=0;
		yield return new WaitForSeconds(0.5f);
		anim.SetBool("Stop",false);
		yield return new WaitForSeconds(2f);
		isCharging=false;
		_agent.speed=standartSpeed;
		isPaused=false;
		anim.SetBool("Stop",false);
	}
	
	/// <summary>
	/// Called from the navmesh check ahead and from BullCollisionTrigger; chargePos is pinned to
	/// where the bull stopped.
	/// </summary>
	public void CollideWithWall()
	{
		anim.SetBool("Stop",true);
		StartCoroutine(PauseAfterCharge());
		chargePos=tr.position;
	}
	
	/// <summary>
	/// Adds the straight segments between corners; e.g. corners (0,0,0), (3,0,0) and (3,0,4) give 3
	/// + 4 = 7. Fewer than two corners count as 0.
	/// </summary>
	float PathLength(NavMeshPath path)
	{
		if (path.corners.Length < 2)
			return 0;
			 
		Vector3 previousCorner = path.corners [0];
		float lengthSoFar = 0.0F;
		for (int i = 1; i < path.corners.Length; i++) {
			Vector3 currentCorner = path.corners [i];
			lengthSoFar += Vector3.Distance (previousCorner, currentCorner);
			previousCorner = currentCorner;
		}
		return lengthSoFar;
	}

	public override void Damage(float amount){
		base.Damage(amount);
	}
	
	public override void Death ()
	{
		// Death does not call the base method; it freezes the charge state, sets isDead and reports the death.
		anim.SetBool("Dead", true);
		isPaused=true;
		chargeCollider.enabled = false;
		chargeSpeed=0;
		isDead=true;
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
