/*
 * Charge-and-release rage for the shotgun: starting plays Rage, a green charge timer of 1.2 s (0.7
 * s with upgrade 1), effect 0 and a looping sound, then marks the charge enraged. Releasing while
 * enraged fires one attack, starts the red cooldown, spawns the fire blast at FireBlastPlace and
 * sets burning each enemy in a sphere ahead of the camera, once per enemy. Releasing early only
 * cancels the charge. Both paths reset the animation, effect, sound and flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShotgunRage : SecondaryFireMode
{
    bool enraged;
    Coroutine RageAddition;
    public Transform shotgunFireBlast;
    public GameObject shotguFIreBlastGo;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public bool CanStart_SecondaryAttack()
    {
        return Time.time > lastUse;
    }

    public void OnStart_SecondaryAttack()
    {
        RageAddition = StartCoroutine(RageAdd());
        PlayerScript.instance.IsSecondaryFiring = true;
        // Cached after the first lookup by name.
        if(!shotgunFireBlast) shotgunFireBlast = GameObject.Find("FireBlastPlace").transform;
    }

    IEnumerator RageAdd()
    {
        enraged = false;
        Animation anim = PlayerScript.instance.WeaponShooters[1].WeaponAnimation;
        anim.Play("Rage");
        PlayerScript.instance.canIdlAnim = false;
        InterfaceController.instance.StartCooldown(secondaryUpgrades[1] ? 0.7f : 1.2f, Color.green, false);
        PlayerScript.instance.wm.ActivateEffect(true, 0);
        PlayerScript.instance.wm.ActivateEffect(true, 0);

        PlayerScript.instance.abilitiesAudio.clip = PlayerScript.instance.abilitiesSounds[0];
        PlayerScript.instance.abilitiesAudio.loop = true;
        PlayerScript.instance.abilitiesAudio.Play();

        yield return new WaitForSeconds(secondaryUpgrades[1] ? 0.7f : 1.2f);

        enraged = true;
    }

    public void OnStop_SecondaryAttack()
    {
        if (enraged)
        {
            m_Player.Attack.TryStart(true);
            // Upgrade 0 cuts 3 s; e.g. cooldown 12 gives lastUse = now + 9, matching the UI timer.
            lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 3f : 0f);
            enraged = false;

            if (RageAddition != null)
                StopCoroutine(RageAddition);

            InterfaceController.instance.StopCooldown();
            InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 3f : 0f), Color.red, true);

            Instantiate(shotguFIreBlastGo, shotgunFireBlast.position, shotgunFireBlast.rotation);

            // Without this list, an enemy with several body-part colliders in the sphere would
            // burn once per collider.
            List<GameObject> alreadyHit = new List<GameObject>();
            // Centre 2 units along the camera's forward with radius 5, so the sphere reaches about
            // 7 units ahead.
            Collider[] results = Physics.OverlapSphere(PlayerScript.instance.cameraTr.position + PlayerScript.instance.cameraTr.forward.normalized * 2f, 5f);

            for (int i = 0; i < results.Length; i++)
            {
                BaseEnemy enemy = null;

                // Body-part colliders resolve to their owning enemy; other colliders are checked
                // for a BaseEnemy directly.
                Bodypart b = results[i].GetComponent<Bodypart>();
                if(b)
                {
                    if(b.baseEnemy && !alreadyHit.Contains(b.baseEnemy.gameObject))
                    {
                        enemy = b.baseEnemy;
                        alreadyHit.Add(enemy.gameObject);
                        b.baseEnemy.StartBurn();
                    }
                }
                else
                {
                    enemy = results[i].GetComponent<BaseEnemy>();
                    if (enemy != null && !alreadyHit.Contains(enemy.gameObject))
                    {
                        alreadyHit.Add(enemy.gameObject);
                        enemy.StartBurn();
                    }
                }
            }
        }
        else
        {
            // Released before the charge finished: no attack and no cooldown, so it can start
            // again at once.
            if (RageAddition != null)
                StopCoroutine(RageAddition);
            InterfaceController.instance.StopCooldown();
        }

        Animation anim = PlayerScript.instance.WeaponShooters[1].WeaponAnimation;
        anim.Stop("Rage");
        PlayerScript.instance.canIdlAnim = true;
        PlayerScript.instance.IsSecondaryFiring = false;
        PlayerScript.instance.wm.ActivateEffect(false, 0);

        PlayerScript.instance.abilitiesAudio.clip = null;
        PlayerScript.instance.abilitiesAudio.loop = false;
        PlayerScript.instance.abilitiesAudio.Stop();
    }
}
