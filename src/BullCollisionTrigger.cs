/*
 * Handles what the bull's charge collider touches. The player takes bull.damage and a shove, and
 * Destructible objects take damage. Enemies and pickups are ignored, and anything else ends the
 * charge as a wall.
 */
using UnityEngine;

public class BullCollisionTrigger : MonoBehaviour {

	public BullAi bull;

	void Start () {
	
	}
	
	public void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag ("Player")) {
			PlayerScript.instance.SendMessage("Damage", new vp_DamageInfo(bull.damage, bull.tr,vp_DamageInfo.DamageType.Unknown), SendMessageOptions.DontRequireReceiver);
			Vector3 dir=Vector3.Cross(PlayerScript.instance.tr.position-bull.tr.position,Vector3.up);
			// The shove is the bull-to-player vector plus a unit side step, left or right at
			// random, all scaled by 0.22. E.g. at 5 units away it pushes about 1.1 forward and
			// 0.22 sideways.
			PlayerScript.instance.m_Player.ForceImpact.Send(((PlayerScript.instance.tr.position-bull.tr.position)+dir.normalized*(Random.Range(0,2)==0?1:-1))*0.22f);
		} else if (col.gameObject.CompareTag ("Enemy"))
		{
			return;
		}
		else if(col.gameObject.CompareTag("Destructible"))
		{
			col.gameObject.SendMessage("Damage", bull.damage, SendMessageOptions.DontRequireReceiver);
		}
		else if(col.gameObject.GetComponent<Pickup>()){
			return;
		}
		else
		{
			Debug.Log(col.gameObject.name);
			bull.CollideWithWall();
		}
	}
}
