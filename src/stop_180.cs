/*
 * Any collider entering this object's trigger, unfiltered, calls Stop_onClick on the assigned
 * rock_180 script.
 */
using UnityEngine;

public class stop_180 : MonoBehaviour {
    public rock_180 rock_180_script;
    void OnTriggerEnter(Collider collider)
    {
        rock_180_script.Stop_onClick(); //Stop music
    }
}
