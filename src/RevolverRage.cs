/*
 * Charge-and-release rage for the revolver: starting plays RageBeginning, a green charge timer,
 * effect 0 and a looping ability sound, and after 1 s (0.6 s with upgrade 1) marks the charge as
 * enraged. Releasing while enraged doubles the damage modifier for 0.1 s around one attack, sends
 * StartBurn up from whatever the screen-centre ray hits within 100 units, and starts the red
 * cooldown. Releasing early only cancels the charge. Both paths reset the animation, effect, sound
 * and secondary flag.
 */
using UnityEngine;
using System.Collections;

public class RevolverRage : SecondaryFireMode
{
    /// <summary>
    /// Becomes true only when the charge wait finishes, and decides which branch the release takes.
    /// </summary>
    bool enraged;
    Coroutine RageAddition;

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
    }

    IEnumerator RageAdd()
    {
        enraged = false;
        Animation anim = PlayerScript.instance.WeaponShooters[0].WeaponAnimation;
        anim.Play("RageBeginning");
        PlayerScript.instance.canIdlAnim = false;
        InterfaceController.instance.StartCooldown(secondaryUpgrades[1] ? 0.6f : 1f, Color.green, false);
        PlayerScript.instance.wm.ActivateEffect(true, 0);

        PlayerScript.instance.abilitiesAudio.clip = PlayerScript.instance.abilitiesSounds[0];
        PlayerScript.instance.abilitiesAudio.loop = true;
        PlayerScript.instance.abilitiesAudio.Play();

        yield return new WaitForSeconds(secondaryUpgrades[1] ? 0.6f : 1f);

        enraged = true;
    }

    public void OnStop_SecondaryAttack()
    {
        if (enraged)
        {
            // Doubled before TryStart so this shot uses it; PauseTurnOff halves it 0.1 s later,
            // e.g. 1 → 2 → 1.
            PlayerScript.instance.currentDamageModifier *= 2f;

            m_Player.Attack.TryStart(true);
            StartCoroutine(PauseTurnOff());

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));

            if (Physics.Raycast(ray, out hit, 100))
            {
                hit.collider.gameObject.SendMessageUpwards("StartBurn", SendMessageOptions.DontRequireReceiver);
            }

            lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 2f : 0f);
            enraged = false;

            if (RageAddition != null)
                StopCoroutine(RageAddition);

            // Replaces the green charge timer with the red cooldown, 2 s shorter with upgrade 0.
            InterfaceController.instance.StopCooldown();
            InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 2f : 0f), Color.red, true);
            PlayerScript.instance.canIdlAnim = true;
        }
        else
        {
            // Released before the charge finished: no attack and no cooldown, so it can start
            // again at once.
            if (RageAddition != null)
                StopCoroutine(RageAddition);
            InterfaceController.instance.StopCooldown();
            PlayerScript.instance.canIdlAnim = true;
        }

        Animation anim = PlayerScript.instance.WeaponShooters[0].WeaponAnimation;
        anim.Stop("RageBeginning");
        PlayerScript.instance.IsSecondaryFiring = false;
        PlayerScript.instance.wm.ActivateEffect(false, 0);

        PlayerScript.instance.abilitiesAudio.clip = null;
        PlayerScript.instance.abilitiesAudio.loop = false;
        PlayerScript.instance.abilitiesAudio.Stop();
    }

    IEnumerator PauseTurnOff()
    {
        yield return new WaitForSeconds(0.1f);
        PlayerScript.instance.currentDamageModifier /= 2f;
    }
}
