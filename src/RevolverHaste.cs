/*
 * Revolver haste secondary: a burst coroutine plays Burst, sets the first shooter's fire rates to
 * 0.1 and fires up to six or seven shots 0.15 s apart through the player's attack event, refunding
 * ammo on some of them. Afterwards it restores the rates, starts the cooldown and sets lastUse,
 * and after another 0.5 s clears effect 1 and the secondary-firing flag.
 */
using UnityEngine;
using System.Collections;

public class RevolverHaste : SecondaryFireMode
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
        Animation anim = PlayerScript.instance.WeaponShooters[0].WeaponAnimation;
        anim.Play("Burst");
        PlayerScript.instance.canIdlAnim = false;
        PlayerScript.instance.IsSecondaryFiring = true;
        PlayerScript.instance.WeaponShooters[0].ProjectileFiringRate = 0.1f;
        PlayerScript.instance.WeaponShooters[0].ProjectileTapFiringRate = 0.1f;
        PlayerScript.instance.wm.ActivateEffect(true, 1);

        // Seven shots with upgrade 1, else six; a failed TryStart ends the burst early.
        for (int i = 0; i < (secondaryUpgrades[1] ? 7 : 6); i++)
        {
            yield return new WaitForSeconds(0.15f);
            if(!m_Player.Attack.TryStart(true))
                break;

            // Refunds one ammo on the 2nd, 4th and 6th shots, plus the 7th when upgraded: 3 of 6,
            // or 4 of 7.
            if (i == 1 || i == 3 || i == 5 || i == 6)
                PlayerScript.instance.weapons[0].ammoTotal++;
        }
        InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 3f : 0f), Color.red, true);
        PlayerScript.instance.WeaponShooters[0].ProjectileFiringRate = 0.5f;
        PlayerScript.instance.WeaponShooters[0].ProjectileTapFiringRate = 0.3f;
        // Upgrade 0 cuts 3 s, e.g. cooldown 10 gives lastUse = now + 7, matching the UI timer.
        lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 3f : 0f);
        yield return new WaitForSeconds(0.5f);
        PlayerScript.instance.wm.ActivateEffect(false, 1);
        // The flag stays set through the 0.5 s tail, so CanStart refuses a new burst until here.
        PlayerScript.instance.IsSecondaryFiring = false;
        PlayerScript.instance.canIdlAnim = true;
    }

    public void OnStop_SecondaryAttack()
    {

    }
}
