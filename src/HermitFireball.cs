/*
 * Moves a fireball in a straight line at flySpeed units per second toward the stored point
 * PlayerPos; within 0.1 of it, it spawns its effect and destroys itself.
 */
using UnityEngine;

public class HermitFireball : MonoBehaviour {

    Transform tr;
    public float flySpeed;
    public Vector3 PlayerPos;
    public GameObject effect;

	// Use this for initialization
	void Start () 
	{
        tr = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
        tr.position = Vector3.MoveTowards(tr.position, PlayerPos, flySpeed * Time.deltaTime);
	
        if(Vector3.Distance(tr.position, PlayerPos) < 0.1f)
        {
            Instantiate(effect, tr.position, Quaternion.identity);

            Destroy(gameObject);
        }
	}
}
