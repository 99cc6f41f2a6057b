/*
 * Turret that locks onto a living enemy within 100 units at roughly its own height, turns a
 * rotating part toward it, and fires three hitscan rays every 2 s. It searches for a target at
 * most every 0.5 s, and only while it has none, the target is dead or the line of sight fails;
 * otherwise it aims and fires.
 */
using UnityEngine;

public class SurvivalTurret : MonoBehaviour {

    public BaseEnemy currentEnemy;

    private float lastSearch = 0f;
    public Transform rotationPart;
    public ParticleSystem muzzle;
    private float lastShot = 0f;
    private float lastR = 0f;
    public Transform see;

	void Start () {
	}
	
	// Update is called once per frame
    void Update()
    {
        // currentEnemy is checked for null first, so CanSeeEnemy never runs without a target.
        if (currentEnemy == null || currentEnemy.isDead || !CanSeeEnemy())
        {

            if (Time.time < lastSearch)
            {
                return;
            }
            lastSearch = Time.time + 0.5f;
            // The first match wins. A collider with a Bodypart yields its living owner if that
            // owner is within 1.5 units vertically; a collider without one is tried as a BaseEnemy
            // directly.
            Collider[] cols = Physics.OverlapSphere(transform.position, 100f);
            for (int i = 0; i < cols.Length; i++)
            {
                Bodypart bd = cols[i].GetComponent<Bodypart>();

                if (bd)
                {
                    if (bd.baseEnemy && !bd.baseEnemy.isDead)
                    {
                        if (Mathf.Abs(bd.baseEnemy.tr.position.y - transform.position.y) < 1.5f)
                        {
                            currentEnemy = bd.baseEnemy;
                            break;
                        }
                    }

                }
                else
                {
                    currentEnemy = cols[i].GetComponent<BaseEnemy>();
                    if (currentEnemy != null)
                    {
                        break;
                    }

                }
            }
        }
        else
        {
            Quaternion _pltargetRot = Quaternion.LookRotation(currentEnemy.tr.position - rotationPart.position);
            _pltargetRot.eulerAngles = new Vector3(0, _pltargetRot.eulerAngles.y, 0);

            // Only the yaw is used and it is set at once, with no smoothing.
            rotationPart.rotation = _pltargetRot;

            if (Time.time > lastShot)
            {
                lastShot = Time.time + 2f;

                muzzle.Play();

                for (int i = 0; i < 3; i++)
                {
                    // Each ray gets its own spread: ±0.3 on x and z, and 0.7 to 1.3 above the
                    // enemy's origin.
                    Vector3 dir = (currentEnemy.tr.position - see.position) + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(0.7f, 1.3f), Random.Range(-0.3f, 0.3f));
                    RaycastHit hit;
                    if (Physics.Raycast(see.position, dir, out hit, 100f))
                    {
                        Debug.DrawRay(see.position, dir, Color.white, 2f);
                        if (hit.collider.CompareTag("Enemy"))
                        {
                            Bodypart ss = hit.collider.gameObject.GetComponent<Bodypart>();
                            // Each ray whose first hit is tagged Enemy calls OnStandartAttack on
                            // that collider's Bodypart with 3 as the amount.
                            ss.OnStandartAttack(3f, hit.point, dir, Quaternion.identity);


                        }
                    }

                    
                }
            }
        }
    }

    /// <summary>
    /// Visibility means the first thing hit, aiming 1 unit above the target's origin within 100
    /// units, is tagged Enemy. It does not have to be the current target.
    /// </summary>
    bool CanSeeEnemy()
    {
        RaycastHit hit;
        Vector3 dir = (currentEnemy.tr.position - see.position  + new Vector3(0f, 1f, 0f));

        if (Physics.Raycast(see.position, dir, out hit, 100f))
        {

            return hit.collider.CompareTag("Enemy");
        }
        else
        {
            return false;
        }
    }
}
