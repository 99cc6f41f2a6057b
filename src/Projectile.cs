/*
 * A projectile that moves itself along its forward axis each frame and passes through enemies. It
 * damages the player by message, and destroys itself on any other trigger contact or after
 * lifeTime frames.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float flySpeed;
    public float damage;
    private Transform tr;
    public BaseEnemy parent;
    public GameObject trail;
    public GameObject effect;
    void Awake()
    {
        tr = transform;
    }
    public int lifeTime = 500;
    void Update()
    {
        // Movement is by transform, at flySpeed units per second.
        tr.position += tr.forward * flySpeed * Time.deltaTime;
        // lifeTime counts frames, not seconds: 500 is about 8 s at 60 fps.
        lifeTime -= 1;
        if (lifeTime == 0)
        {
            Destroy(gameObject);
        }
    }
    void OnTriggerEnter(Collider col)
    {
        // Enemy-tagged colliders are ignored entirely, so shots pass through other enemies.
        if (col.CompareTag("Enemy"))
        {
            return;
        }
        else if (col.CompareTag("Player"))
          {
              // parent must be set by the shooter, since its transform is passed as the damage
              // source.
              PlayerScript.instance.gameObject.SendMessage("Damage",new vp_DamageInfo(damage,parent.tr,vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
          }
        if (effect)
        {
            Instantiate(effect, tr.position, Quaternion.identity);
        }
        if (trail)
        {
            // The trail is unparented so it outlives the projectile, and is removed 5 s later.
            trail.transform.parent = null;
            DestroyAfter dest = trail.AddComponent<DestroyAfter>();
            dest.timeD = 5f;
        }
        Destroy(gameObject);
    }
}
