/*
 * Shotgun haste: a burst coroutine sets the second shooter's fire rates to 0.25 and fires three
 * shots (four with upgrade 1) 0.27 s apart through the attack event, stopping early if an attack
 * fails. It then restores the rates to 1 and starts the cooldown, 2 s shorter with upgrade 0.
 * After 0.5 s it clears the secondary flag and effect 1; CanStart refuses while that flag is set.
 */
using UnityEngine;
using System.Collections;

public class ShotgunHaste : SecondaryFireMode
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public bool CanStart_SecondaryAttack()
    {
        return Time.time > lastUse && !PlayerScript.instance.IsSecondaryFiring;
    }

    public void OnStart_SecondaryAttack()
    {
        StartCoroutine(Burst());
    }

    IEnumerator Burst()
    {
        PlayerScript.instance.IsSecondaryFiring = true;
        PlayerScript.instance.WeaponShooters[1].ProjectileFiringRate = 0.25f;
        PlayerScript.instance.WeaponShooters[1].ProjectileTapFiringRate = 0.25f;
        PlayerScript.instance.wm.ActivateEffect(true, 1);

        for (int i = 0; i < (secondaryUpgrades[1] ? 4 : 3); i++)
        {
            yield return new WaitForSeconds(0.27f);
            if (!m_Player.Attack.TryStart(true))
                break;

            // Ammo is returned to the shotgun after the 2nd and 4th shots: 1 of 3, or 2 of 4.
            if (i == 1 || i == 3)
                PlayerScript.instance.weapons[1].ammoTotal++;
        }
        InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 2f : 0f), Color.red, true);
        PlayerScript.instance.WeaponShooters[1].ProjectileFiringRate = 1f;
        PlayerScript.instance.WeaponShooters[1].ProjectileTapFiringRate = 1f;
        // Same value as the UI timer: e.g. cooldown 8 with upgrade 0 gives lastUse = now + 6.
        lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 2f : 0f);
        yield return new WaitForSeconds(0.5f);
        PlayerScript.instance.IsSecondaryFiring = false;
        PlayerScript.instance.wm.ActivateEffect(false, 1);
    }

    public void OnStop_SecondaryAttack()
    {
    }
}
