using UnityEngine;

public class ManualOcclusionManager : MonoBehaviour
{
    /// <summary>
    /// Holds the list of occlusion zones; the class adds no behaviour of its own.
    /// </summary>
    public ManualOcclusionZone[] occlusionZones;

    // Use this for initialization
    void Start()
    {
        
    }
}
