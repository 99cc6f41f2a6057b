using UnityEngine;

/// <summary>
/// type 0 and 1 match the shotType values of BloodDecalsManager.AddBodyDecal.
/// </summary>
public class BloodSpawnDecal : MonoBehaviour {

	//type 0 - blood standart
	//type 1 - blood shotgun
	public int type = 0;

	float lastSpawn;
	public float delay = 0.1f;
  
	void Start () {
	}

}
