using UnityEngine;


public class SimpleProjectile : MonoBehaviour
{
    public GameObject explosion;
    private Transform tr;
    public float speed = 5f;
    /// <summary>
    /// Lifetime counts frames, not seconds. 1000 frames is about 17 s at 60 fps and less at higher
    /// frame rates.
    /// </summary>
    int lifetime = 1000;
    // Destroy waits for the frame's end, so a second trigger in the same step must not burst again.
    bool detonated;

    // Use this for initialization
    void Start ()
    {
        tr = transform;
    }
	
	// Update is called once per frame
	void Update ()
    {
        lifetime--;
        if (lifetime <= 0)
            Detonate();

        tr.position += tr.forward * speed * Time.deltaTime;
    }

    void Detonate()
    {
        if (detonated)
            return;
        detonated = true;
        Instantiate(explosion, tr.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col)
    {
        // Player colliders are ignored so the projectile does not burst on its shooter.
        if (col.CompareTag("Player"))
            return;

        Detonate();
    }
}
