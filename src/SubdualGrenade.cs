/*
 * Every 0.5 s, scans a sphere of the given radius, adds each enemy not yet seen to usedEnemies and
 * sends it Subdual for 2 s. Each frame it pulls every collected enemy whose _agent is enabled
 * toward the grenade at pullSpeed. Enemies are never removed from the list, so each is subdued
 * once but pulled for the grenade's whole life.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubdualGrenade : MonoBehaviour
{
    private Transform tr;
    public List<BaseEnemy> usedEnemies = new List<BaseEnemy>();
    public float pullSpeed = 6f;
    public float radius = 4f;
    private float lastPull;

	// Use this for initialization
	void Start ()
    {
        tr = transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.time > lastPull)
        {
            Collider[] results = Physics.OverlapSphere(tr.position, radius);

            for (int i = 0; i < results.Length; i++)
            {
                BaseEnemy enemy = null;

                Bodypart b = results[i].GetComponent<Bodypart>();
                if (b)
                {
                    if (b.baseEnemy && !usedEnemies.Contains(b.baseEnemy))
                    {
                        enemy = b.baseEnemy;
                        usedEnemies.Add(enemy);
                        enemy.gameObject.SendMessage("Subdual", 2f, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    enemy = results[i].GetComponent<BaseEnemy>();
                    if (enemy != null && !usedEnemies.Contains(enemy))
                    {
                        usedEnemies.Add(enemy);
                        enemy.gameObject.SendMessage("Subdual", 2f, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            // Sets the scan interval; the pull below still runs every frame.
            lastPull = Time.time + 0.5f;
        }

        for (int i = 0; i < usedEnemies.Count; i++)
        {
            // Move gets the offset to the point MoveTowards allows this frame, e.g. pullSpeed 6 at
            // 0.02 s per frame gives 0.12 units, never past the grenade.
            if (usedEnemies[i]._agent.enabled)
                usedEnemies[i]._agent.Move(Vector3.MoveTowards(usedEnemies[i].tr.position, tr.position, pullSpeed * Time.deltaTime) - usedEnemies[i].tr.position);
        }
	}
}
