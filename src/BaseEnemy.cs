using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Base of every enemy and boss: health, aggro, the AI tick, hit reactions, stun and slow, burning,
/// off-mesh jumps, death with ragdoll and the later removal of the corpse.
/// </summary>
public class BaseEnemy : MonoBehaviour {

	// Animators get (int)type as "hitType", so the order must stay.
	public enum LimbType { rightHand, leftHand, leg, head, upperBody, lowerBody }

	[HideInInspector] public Transform tr;
	[HideInInspector] public NavMeshAgent _agent;
	[HideInInspector] public Animator anim;

	public float health = 100f;
	public bool isDead;
	[HideInInspector] public bool aggro;
	protected float lastAttack;
	public float attackCooldown = 2f;
	public float standartSpeed;
	[HideInInspector] public bool paralyzed;
	[HideInInspector] public bool isSubdued;
	protected bool haveHead = true;
	[HideInInspector] public bool headShotDeath;
	public float dropKoefficent = 1f;

	public bool createBodyDecals = true;
	// Index into BloodDecalsManager.puppets, and the renderer whose texture gets the body decals.
	public int enemyType;
	public Renderer bodyRenderer;

	public Rigidbody[] allBodyparts = new Rigidbody[0];
	public Bodypart[] decapitateBodyParts = new Bodypart[0];
	public float explosionForce = 10f;
	[HideInInspector] public Vector3 explosionPlace;
	[HideInInspector] public DamageType deathType;

	public GameObject burnEffect;

	float spawnEnd;
	float subdualEnd;
	float slowEnd;
	float burnEnd;
	bool slowed;
	bool burning;
	const float slowFactor = 0.5f;

	public virtual void Awake()
	{
		tr = transform;
		_agent = GetComponent<NavMeshAgent>();
		anim = GetComponentInChildren<Animator>();
		if (standartSpeed == 0 && _agent)
			standartSpeed = _agent.speed;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (isDead || paralyzed || isSubdued || Time.time < spawnEnd)
			return;

		if (!aggro)
		{
			// Notices the player close by, or in sight within 25 units.
			if (PlayerNearYou() || (Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < 25f && CanSeePlayer()))
				OnAggro();
		}
		else
		{
			FightBehaviour();
		}
	}

	public virtual void OnAggro()
	{
		aggro = true;
	}

	public virtual void FightBehaviour()
	{
	}

	public virtual void Damage(float amount)
	{
		if (isDead)
			return;

		health -= amount;
		if (!aggro)
			OnAggro();
		if (health <= 0)
			Death();
	}

	public virtual void Death()
	{
		if (isDead)
			return;

		health = 0;
		isDead = true;
		if (anim)
			anim.enabled = false;

		StartCoroutine(DeathEffectRB());
		StartCoroutine(Destroy());

		if (_agent)
		{
			if (_agent.enabled)
				_agent.Stop();
			_agent.enabled = false;
		}
		this.enabled = false;

		if (LevelManagerBase.instance)
			LevelManagerBase.instance.EnemyDied(this);
	}

	public virtual void HitReaction(LimbType type)
	{
		if (anim)
		{
			anim.SetTrigger("isHit");
			anim.SetInteger("hitType", (int)type);
		}
	}

	public virtual void HeavyHitReaction(LimbType type)
	{
		if (anim)
		{
			anim.SetTrigger("isHit");
			anim.SetInteger("hitType", (int)type);
		}
		// A stagger holds the next attack back for at least half a second.
		lastAttack = Mathf.Max(lastAttack, Time.time + 0.5f);
	}

	public virtual void DecapitateReaction(LimbType type)
	{
		if (type == LimbType.head)
		{
			haveHead = false;
			headShotDeath = true;
			Death();
		}
		else if (type == LimbType.leg)
		{
			StartCoroutine(LegDecapitation());
		}
	}

	/// <summary>
	/// Losing a leg halves the speed for good.
	/// </summary>
	public virtual IEnumerator LegDecapitation()
	{
		yield return null;
		standartSpeed *= 0.5f;
		if (_agent)
			_agent.speed *= 0.5f;
	}

	public virtual void EndJump()
	{
		enabled = true;
	}

	/// <summary>
	/// Called right after spawning: the AI waits one second before it notices or fights.
	/// </summary>
	public void SpawnDelay()
	{
		spawnEnd = Time.time + 1f;
	}

	/// <summary>
	/// Stuns for time seconds; a new call while stunned only extends it.
	/// </summary>
	public virtual void Subdual(float time)
	{
		if (isDead)
			return;

		subdualEnd = Mathf.Max(subdualEnd, Time.time + time);
		if (!isSubdued)
			StartCoroutine(SubdualTimer());
	}

	IEnumerator SubdualTimer()
	{
		isSubdued = true;
		paralyzed = true;
		if (anim)
			anim.speed = 0;
		// The agent stays enabled so SubdualGrenade can still pull the enemy.
		if (_agent && _agent.enabled)
			_agent.Stop();

		while (Time.time < subdualEnd && !isDead)
			yield return null;

		isSubdued = false;
		paralyzed = false;
		if (anim)
			anim.speed = slowed ? slowFactor : 1f;
		if (!isDead && _agent && _agent.enabled)
			_agent.Resume();
	}

	/// <summary>
	/// Halves the speed for time seconds; a new call while slowed only extends it.
	/// </summary>
	public virtual void SubdualSlow(float time)
	{
		if (isDead)
			return;

		slowEnd = Mathf.Max(slowEnd, Time.time + time);
		if (!slowed)
			StartCoroutine(SlowTimer());
	}

	IEnumerator SlowTimer()
	{
		// Speeds are multiplied and divided back in pairs, so changes made meanwhile are kept.
		slowed = true;
		standartSpeed *= slowFactor;
		if (_agent)
			_agent.speed *= slowFactor;
		if (anim && !isSubdued)
			anim.speed = slowFactor;

		while (Time.time < slowEnd)
			yield return null;

		slowed = false;
		standartSpeed /= slowFactor;
		if (_agent)
			_agent.speed /= slowFactor;
		if (anim && !isSubdued)
			anim.speed = 1f;
	}

	/// <summary>
	/// Sets the enemy on fire for 5 seconds (3 damage every 0.5 s); a new call restarts the 5 seconds.
	/// </summary>
	public void StartBurn()
	{
		if (isDead)
			return;

		burnEnd = Time.time + 5f;
		if (!burning)
			StartCoroutine(Burn());
	}

	IEnumerator Burn()
	{
		burning = true;
		GameObject fire = null;
		if (burnEffect)
		{
			fire = Instantiate(burnEffect, tr.position, tr.rotation) as GameObject;
			fire.transform.parent = tr;
		}

		while (Time.time < burnEnd && !isDead)
		{
			Damage(3f);
			yield return new WaitForSeconds(0.5f);
		}

		burning = false;
		if (fire)
			Destroy(fire);
	}

	/// <summary>
	/// Line of sight from head height to the player's chest; triggers and enemy colliders (its own
	/// body parts among them) do not block it.
	/// </summary>
	public bool CanSeePlayer()
	{
		Vector3 from = tr.position + Vector3.up * 1.5f;
		Vector3 to = PlayerScript.instance.tr.position + Vector3.up;
		RaycastHit[] hits = Physics.RaycastAll(from, to - from, Vector3.Distance(from, to) + 0.5f);

		float nearest = Mathf.Infinity;
		bool seen = false;
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].distance < nearest && !hits[i].collider.isTrigger && !hits[i].collider.CompareTag("Enemy"))
			{
				nearest = hits[i].distance;
				seen = hits[i].collider.CompareTag("Player");
			}
		}
		return seen;
	}

	/// <summary>
	/// True when the player's view is within 10 degrees of this enemy's chest.
	/// </summary>
	public bool PlayerLookingOnYou()
	{
		Transform cam = PlayerScript.instance.cameraTr;
		return Vector3.Angle(cam.forward, tr.position + Vector3.up - cam.position) < 10f;
	}

	public bool PlayerNearYou()
	{
		return Vector3.Distance(tr.position, PlayerScript.instance.tr.position) < 6f;
	}

	/// <summary>
	/// Jumps the agent along its current off-mesh link on a parabola of the given height, then calls
	/// EndJump.
	/// </summary>
	public IEnumerator Parabola(NavMeshAgent agent, float height, float duration)
	{
		OffMeshLinkData data = agent.currentOffMeshLinkData;
		Vector3 startPos = agent.transform.position;
		Vector3 endPos = data.endPos + Vector3.up * agent.baseOffset;
		float normalizedTime = 0f;

		while (normalizedTime < 1f && !isDead)
		{
			float yOffset = height * 4f * (normalizedTime - normalizedTime * normalizedTime);
			agent.transform.position = Vector3.Lerp(startPos, endPos, normalizedTime) + yOffset * Vector3.up;
			normalizedTime += Time.deltaTime / duration;
			yield return null;
		}

		if (isDead)
			yield break;

		agent.transform.position = endPos;
		agent.CompleteOffMeshLink();
		// Agents with updatePosition off follow nextPosition, so it is moved to the landing point.
		agent.nextPosition = endPos;
		EndJump();
	}

	/// <summary>
	/// Switches to the ragdoll; an explosion kill also throws the body away from explosionPlace.
	/// </summary>
	public IEnumerator DeathEffectRB()
	{
		for (int i = 0; i < allBodyparts.Length; i++)
		{
			if (allBodyparts[i])
				allBodyparts[i].isKinematic = false;
		}

		yield return new WaitForFixedUpdate();

		if (deathType == DamageType.explosion)
		{
			for (int i = 0; i < allBodyparts.Length; i++)
			{
				if (allBodyparts[i])
					allBodyparts[i].AddExplosionForce(explosionForce, explosionPlace, 5f, 1f, ForceMode.Impulse);
			}
		}
	}

	/// <summary>
	/// Removes the corpse 15 seconds after death.
	/// </summary>
	public IEnumerator Destroy()
	{
		yield return new WaitForSeconds(15f);

		if (BloodDecalsManager.instance)
			BloodDecalsManager.instance.ClearEnemyBuffer(gameObject);
		Destroy(gameObject);
	}
}
