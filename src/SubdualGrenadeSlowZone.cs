/*
 * Slow zone whose radius is 5 plus 2 for each upgrade on the grenade launcher's subdual mode
 * (found on shooter 4), so 5, 7 or 9, read once in Start. Every 0.25 s it rebuilds usedEnemies
 * from a sphere overlap and calls SubdualSlow(2) on each enemy it finds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubdualGrenadeSlowZone : MonoBehaviour
{
    private Transform tr;
    float radius = 5f;
    float lastSlow;
    public List<GameObject> usedEnemies = new List<GameObject>();

    // Use this for initialization
    void Start ()
    {
        tr = transform;
        tr.rotation = Quaternion.identity;
        GrenadeLauncherSubdual gls = PlayerScript.instance.WeaponShooters[4].gameObject.GetComponent<GrenadeLauncherSubdual>();
        radius = 5f;
        if(gls.secondaryUpgrades[0]) radius += 2f;
        if(gls.secondaryUpgrades[1]) radius += 2f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.time > lastSlow)
        {
            Collider[] results = Physics.OverlapSphere(tr.position, radius);

            // Cleared on each scan, so the list holds only enemies from the latest sphere, and
            // body-part duplicates are skipped within one scan.
            usedEnemies.Clear();

            for (int i = 0; i < results.Length; i++)
            {
                BaseEnemy enemy = null;

                Bodypart b = results[i].GetComponent<Bodypart>();
                if (b)
                {
                    if (b.baseEnemy && !usedEnemies.Contains(b.baseEnemy.gameObject))
                    {
                        enemy = b.baseEnemy;
                        usedEnemies.Add(enemy.gameObject);
                        enemy.SubdualSlow(2f);
                    }
                }
                else
                {
                    enemy = results[i].GetComponent<BaseEnemy>();
                    if (enemy != null)
                    {
                        usedEnemies.Add(enemy.gameObject);
                        enemy.SubdualSlow(2f);
                    }
                }
            }
            // The slow lasts 2 s and is reapplied every 0.25 s, so it holds while an enemy stays
            // inside.
            lastSlow = Time.time + 0.25f;
        }
    }
}
