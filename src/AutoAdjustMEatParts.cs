using UnityEngine;

public class AutoAdjustMEatParts : MonoBehaviour
{
    public Transform planeTransform;

    void Awake()
    {
        transform.parent.parent = null; // eject parent in awake to prevent screwed up positioning and rotation, the parent must be at 0,0,0 position
        transform.parent.rotation = Quaternion.identity;
        RaycastHit hit;
        // Casts down up to 20 units, against layer mask 1 only, and puts the plane 0.04 above the
        // hit.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 20f, 1)) 
        {
			planeTransform.position = new Vector3(planeTransform.position.x, hit.point.y + 0.04f, planeTransform.position.z);
        }
    }

    public void Adjust(Transform owner)
    {
		// Puts the plane 0.02 above the owner's height.
		planeTransform.position = new Vector3(planeTransform.position.x, owner.position.y + 0.02f, planeTransform.position.z);

    }
}
