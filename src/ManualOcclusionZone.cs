/*
 * Turns occludedGO on when a collider tagged Player enters this trigger and turns it off when that
 * collider leaves.
 */
using UnityEngine;

public class ManualOcclusionZone : MonoBehaviour
{
    public GameObject occludedGO;
    public ManualOcclusionZone[] visibleFromHere;

    // Use this for initialization
    void Start()
    {
        
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.CompareTag("Player"))
        {
            occludedGO.SetActive(true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            occludedGO.SetActive(false);
        }
    }
}
