/*
 * Moves a spinning platform back and forth along patrolPositions once Activate is called, and 10
 * seconds later starts a damaging laser and regular projectile fire at the player. Activate starts
 * the movement and the weapon delay together; Deactivate halts both and hides the weapons.
 */
using UnityEngine;
using System.Collections;

public class GuardPlatform : MonoBehaviour
{
    bool activated;
	public Transform[] patrolPositions;
	/// <summary>
	/// Index of the patrol point currently being approached.
	/// </summary>
	int currentPP;
    Transform tr;
	public LineRenderer laserR;
	public Transform impact;
	public Transform source;
	public Transform muzzle;
	public Transform[] firePoints;
	public GameObject projectile;
	float lastShot;

	Vector3 currentPlayerPos;	
	public float speed = 4f;

	void Start()
	{
		tr = transform;
    }

	/// <summary>
	/// Time before which the laser and projectiles stay off; Activate sets it 10 seconds ahead.
	/// </summary>
	float pause;
	bool goingForward = true;

	void Update()
	{
        if(activated)
        {
            tr.Rotate(new Vector3(0f, 0f, 45f) * Time.deltaTime);
            
            tr.position = Vector3.MoveTowards(tr.position, patrolPositions[currentPP].position, speed * Time.deltaTime);

            if (Vector3.Distance(tr.position, patrolPositions[currentPP].position) < 0.1f)
            {
                // Ping-pong route: at an end point the direction flips and the next arrival steps
                // back, so with points A, B, C the order is A, B, C, B, A, B.
                if (goingForward)
                {
                    if (currentPP < patrolPositions.Length - 1)
                    {
                        currentPP++;
                    }
                    else
                    {
                        goingForward = false;
                    }
                }
                else
                {
                    if(currentPP > 0)
                    {
                        currentPP--;
                    }
                    else
                    {
                        goingForward = true;
                    }
                }
            }
        
		    if (Time.time > pause)
		    {
			    RaycastHit hit;
			
			    // The aim point starts at height -12 under the platform and moves at most 5 units
			    // toward the player; the ray uses it only for direction, so a player farther than
			    // 5 units from it is aimed below.
			    currentPlayerPos = Vector3.MoveTowards(new Vector3(tr.position.x, -12f, tr.position.z), PlayerScript.instance.tr.position, 5f);

			    if (Physics.Raycast(source.position, currentPlayerPos - source.position, out hit, 100f))
                {
				    laserR.SetPosition(0, source.position);
				    laserR.SetPosition(1, hit.point);
				    impact.position = hit.point;

                    // The player takes 1 damage for every frame the beam stays on them.
                    if (hit.collider.CompareTag("Player"))
                    {
                        PlayerScript.instance.gameObject.SendMessage("Damage", new vp_DamageInfo(1f, tr, vp_DamageInfo.DamageType.Unknown),
                            SendMessageOptions.DontRequireReceiver);
                    }   
			    }

			    // Every 0.5 seconds, one projectile spawns at each fire point with that point's
			    // rotation.
			    if (Time.time > lastShot)
			    {
				    for (int i = 0; i < firePoints.Length; i++)
				    {
					    GameObject temp = Instantiate(projectile, firePoints[i].position, firePoints[i].rotation) as GameObject;
				    }
				    lastShot = Time.time + 0.5f;
			    }
		    }


        }
	}

	public void Activate()
	{
        activated = true;
        pause = Time.time + 10f;
        StartCoroutine(EnableWeaponsAfterDelay());
	}

    /// <summary>
    /// Shows the weapon objects at the moment pause ends, so they appear together with the firing.
    /// </summary>
    IEnumerator EnableWeaponsAfterDelay()
    {
        yield return new WaitForSeconds(10f);

        muzzle.gameObject.SetActive(true);
        source.gameObject.SetActive(true);
    }

	public void Deactivate()
	{
        activated = false;
        // A weapons delay still pending must not show them on the stopped platform.
        StopAllCoroutines();
        muzzle.gameObject.SetActive(false);
        source.gameObject.SetActive(false);
    }
}
