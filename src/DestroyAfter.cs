/*
 * Destroys this object timeD seconds after Start; spawners can set timeD right after Instantiate,
 * before Start runs.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfter : MonoBehaviour
{
    public float timeD;
    public bool isGoreDependant;

    void Start()
    {
        StartCoroutine(Dest());
    }

    IEnumerator Dest()
    {
        yield return new WaitForSeconds(timeD);

        Destroy(gameObject);
    }
}
