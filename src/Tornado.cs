/*
 * Moves back and forth along patrolPositions at speed, climbing the list to its last point and
 * then walking back down to the first. A player touching it takes 20 damage through SendMessage
 * and is knocked up and away from the tornado.
 */
using UnityEngine;

public class Tornado : MonoBehaviour 
{
	private Transform tr;

	public Transform[] patrolPositions;

	private int currentPP;

	public float speed = 5;

	private bool goingForward = true;

	// Use this for initialization
	private void Start()
	{
		tr = transform;
	}
	
	// Update is called once per frame
	private void Update()
	{
		tr.position = Vector3.MoveTowards(tr.position, patrolPositions[currentPP].position, speed * Time.deltaTime);

		// Within 0.1 counts as arrival. At either end only the direction flips, and since the
		// point is still in reach the next frame steps the index the other way.
		if (Vector3.Distance(tr.position, patrolPositions[currentPP].position) < 0.1f)
		{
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
				if (currentPP > 0)
				{
					currentPP--;
				}
				else
				{
					goingForward = true;
				}
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Player"))
		{
			PlayerScript.instance.gameObject.SendMessage("Damage", 20f, SendMessageOptions.DontRequireReceiver);

			// Knockback is the unit vector from the tornado to a point 5 above the player, times
			// 1.5, plus 1 upward.
			PlayerScript.instance.m_Player.ForceImpact.Send((PlayerScript.instance.tr.position + Vector3.up * 5 - tr.position).normalized * 1.5f + Vector3.up);
		}
	}
}
