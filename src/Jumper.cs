/*
 * Launch pad: a player entering the trigger gets force sent as an impact, and the attached
 * AudioSource plays.
 */
using UnityEngine;

public class Jumper : MonoBehaviour 
{
    public Vector3 force;

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            PlayerScript.instance.m_Player.ForceImpact.Send(force);

            GetComponent<AudioSource>().Play();
        }
    }
}
