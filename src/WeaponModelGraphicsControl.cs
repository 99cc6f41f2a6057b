/*
 * Switches a weapon model between looks and fades mode effects. ActivateGraphicsMode(type) shows
 * the object group for that mode (-1 standard, 0 rage, 1 haste, 2 subdual) and puts that mode's
 * material copy on its renderers. ActivateEffect(activate, type) stops any running fade and starts
 * Activate or Deactivate. Over 0.5 s these ramp the mode material's emission and light intensity
 * up or down, then play or stop that mode's particle systems. Only one fade runs at a time, and
 * all of them share materials and lights indexed by type.
 */
using UnityEngine;
using System.Collections;

public class WeaponModelGraphicsControl : MonoBehaviour
{
    public GameObject[] standartGraphics;
    public GameObject[] rageGraphics;
    public GameObject[] HasteGraphics;
    public GameObject[] SubdualGraphics;
    public GameObject[] effects;
    public ParticleSystem[] rageParts;
    public ParticleSystem[] hasteParts;
    public ParticleSystem[] subdualParts;
    /// <summary>
    /// Indexed by mode: entries 0, 1 and 2 match rage, haste and subdual, the same type number
    /// ActivateEffect receives.
    /// </summary>
    public Light[] lights;
    public Material[] materials;
    public Renderer[] rageRenders;
    public Renderer[] hasteRenders;
    public Renderer[] subdualRenders;
    /// <summary>
    /// Handle of the running fade, kept so the next ActivateEffect can stop it.
    /// </summary>
    Coroutine currentActivation;

    void Start ()
    {
	}

    public void ActivateGraphicsMode(int type)
    {

        // Every group is visited on each call, so exactly one group stays active, or none for an
        // unknown type; e.g. type 1 hides the standard, rage and subdual groups and shows haste.
        for (int i = 0; i < standartGraphics.Length; i++)
        {
            standartGraphics[i].SetActive(type == -1);
        }

        for (int i = 0; i < rageGraphics.Length; i++)
        {
            rageGraphics[i].SetActive(type == 0);
        }

        for (int i = 0; i < HasteGraphics.Length; i++)
        {
            HasteGraphics[i].SetActive(type == 1);
        }

        for (int i = 0; i < SubdualGraphics.Length; i++)
        {
            SubdualGraphics[i].SetActive(type == 2);
        }

        switch (type)
        {
            case 0:

                // The first call replaces materials[type] with a copy and puts it on the renderers;
                // later calls reuse the copy they hold. The glow then edits the copy, not the shared asset.
                if (rageRenders.Length == 0 || rageRenders[0].sharedMaterial != materials[0])
                    materials[0] = new Material(materials[0]);
                for (int i = 0; i < rageRenders.Length; i++)
                {
                    rageRenders[i].material = materials[0];
                }

                break;

            case 1:

                // Same copy-once rule as the rage case, applied to the haste material.
                if (hasteRenders.Length == 0 || hasteRenders[0].sharedMaterial != materials[1])
                    materials[1] = new Material(materials[1]);
                for (int i = 0; i < hasteRenders.Length; i++)
                {
                    hasteRenders[i].material = materials[1];
                }

                break;

            case 2:

                // Same copy-once rule, applied to the subdual material.
                if (subdualRenders.Length == 0 || subdualRenders[0].sharedMaterial != materials[2])
                    materials[2] = new Material(materials[2]);
                for (int i = 0; i < subdualRenders.Length; i++)
                {
                    subdualRenders[i].material = materials[2];
                }

                break;

            // Type -1 and any other value only change which objects are active; no material is
            // touched.
            default:

                break;
        }


    }

    public void ActivateEffect(bool activate, int type)
    {
        // Stopping first keeps two fades from writing the same emission and light; a stopped
        // Activate never reaches its particle Play.
        if (currentActivation != null)
            StopCoroutine(currentActivation);

        if (activate)
            currentActivation = StartCoroutine(Activate(type));
        else
            currentActivation = StartCoroutine(Deactivate(type));
    }

    IEnumerator Activate(int type)
    {
        // Time at which the fade ends, 0.5 s from now.
        float startTime = Time.time + 0.5f;
        // Emission restarts from 0.5 rather than from the material's current value, so an
        // interrupted fade jumps back before ramping.
        float currentEmission = 0.5f;

        switch(type)
        {
            case 0:

                while (Time.time < startTime)
                {
                    // Waits about one frame per step; Time.deltaTime is read when the wait is
                    // created.
                    yield return new WaitForSeconds(Time.deltaTime);

                    // Climbs 10 per second and clamps at 2, so from 0.5 it peaks after 0.15 s;
                    // e.g. 0.5 + 10 × 0.02 = 0.7 on a 50 fps frame.
                    currentEmission = Mathf.Min(currentEmission + 10f * Time.deltaTime, 2f);

                    Color baseColor = Color.red;

                    // The colour is scaled by the gamma-space value of the intensity, then written
                    // to _EmissionColor on each step.
                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    // Light rises 2.5 per second to a cap of 0.5, so from 0 it takes 0.2 s, well
                    // inside the 0.5 s window.
                    lights[type].intensity = Mathf.Min(lights[type].intensity + 2.5f * Time.deltaTime, 0.5f);
                }

                // Particles start only after the ramp window ends.
                for (int i = 0; i < rageParts.Length; i++)
                {
                    rageParts[i].Play();
                }

                break;


            // Same ramp as rage, in yellow, then haste particles.
            case 1:

                while (Time.time < startTime)
                {
                    yield return new WaitForSeconds(Time.deltaTime);

                    currentEmission = Mathf.Min(currentEmission + 10f * Time.deltaTime, 2f);

                    Color baseColor = Color.yellow;

                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    lights[type].intensity = Mathf.Min(lights[type].intensity + 2.5f * Time.deltaTime, 0.5f);
                }

                for (int i = 0; i < hasteParts.Length; i++)
                {
                    hasteParts[i].Play();
                }

                break;

            // Green ramp for subdual.
            case 2:

                while (Time.time < startTime)
                {
                    yield return new WaitForSeconds(Time.deltaTime);

                    currentEmission = Mathf.Min(currentEmission + 10f * Time.deltaTime, 2f);

                    Color baseColor = Color.green;

                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    lights[type].intensity = Mathf.Min(lights[type].intensity + 2.5f * Time.deltaTime, 0.5f);
                }

                for (int i = 0; i < subdualParts.Length; i++)
                {
                    subdualParts[i].Play();
                }

                break;
        }

        // One extra wait before the coroutine ends; the handle stays set until the next
        // ActivateEffect.
        yield return new WaitForSeconds(Time.deltaTime);
    }

    IEnumerator Deactivate(int type)
    {
        float startTime = Time.time + 0.5f;
        // Starts at the full value 2 and falls 10 per second to the 0.5 floor, mirroring Activate;
        // e.g. 2 reaches 0.5 after 0.15 s.
        float currentEmission = 2f;

        switch (type)
        {
            case 0:

                while (Time.time < startTime)
                {
                    yield return new WaitForSeconds(Time.deltaTime);

                    currentEmission = Mathf.Max(0.5f, currentEmission - 10f * Time.deltaTime);

                    Color baseColor = Color.red;

                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    // Light fades 2.5 per second to 0, so 0.5 goes out in 0.2 s.
                    lights[type].intensity = Mathf.Max(lights[type].intensity - 2.5f * Time.deltaTime, 0f);
                }

                // Particles stop after the fade window; Stop halts emission and lets live
                // particles finish.
                for (int i = 0; i < rageParts.Length; i++)
                {
                    rageParts[i].Stop();
                }

                break;

            case 1:

                while (Time.time < startTime)
                {
                    yield return new WaitForSeconds(Time.deltaTime);

                    currentEmission = Mathf.Max(0.5f, currentEmission - 10f * Time.deltaTime);

                    Color baseColor = Color.yellow;

                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    lights[type].intensity = Mathf.Max(lights[type].intensity - 2.5f * Time.deltaTime, 0f);
                }

                for (int i = 0; i < hasteParts.Length; i++)
                {
                    hasteParts[i].Stop();
                }

                break;

            case 2:

                while (Time.time < startTime)
                {
                    yield return new WaitForSeconds(Time.deltaTime);

                    currentEmission = Mathf.Max(0.5f, currentEmission - 10f * Time.deltaTime);

                    Color baseColor = Color.green;

                    Color finalColor = baseColor * Mathf.LinearToGammaSpace(currentEmission);

                    materials[type].SetColor("_EmissionColor", finalColor);

                    lights[type].intensity = Mathf.Max(lights[type].intensity - 2.5f * Time.deltaTime, 0f);
                }

                for (int i = 0; i < subdualParts.Length; i++)
                {
                    subdualParts[i].Stop();
                }

                break;
        }
        yield return new WaitForSeconds(Time.deltaTime);
    }
}
