/*
 * Revolver subdual: casts a screen-centre ray up to 100 units. If the ray hits an Enemy-tagged
 * collider, it spawns effect 0 just off the surface for 5 s (8 s with upgrade 1), sends Subdual
 * with the same duration up the hierarchy, starts the cooldown and plays sound 1. Any hit, enemy
 * or not, applies recoil and shows effect 2 for 1 s; a miss does nothing and costs no cooldown.
 */
using UnityEngine;
using System.Collections;

public class RevolverSubdual : SecondaryFireMode
{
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
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2));

        if (Physics.Raycast(ray, out hit, 100))
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                GameObject ps = Instantiate(PlayerScript.instance.effects[0], hit.point + hit.normal * 0.2f, Quaternion.identity) as GameObject;
                // Set before the spawned object's Start runs, so DestroyAfter uses this time.
                ps.GetComponent<DestroyAfter>().timeD = secondaryUpgrades[1] ? 8f : 5f;
                hit.collider.gameObject.SendMessageUpwards("Subdual", 5f + (secondaryUpgrades[1] ? 3f : 0f), SendMessageOptions.DontRequireReceiver);
                lastUse = Time.time + cooldown - (secondaryUpgrades[0] ? 2f : 0f);
                InterfaceController.instance.StartCooldown(cooldown - (secondaryUpgrades[0] ? 2f : 0f), Color.red, true);

                PlayerScript.instance.abilitiesAudio.PlayOneShot(PlayerScript.instance.abilitiesSounds[1]);
            }

            PlayerScript.instance.WeaponShooters[0].ApplyRecoil();

            PlayerScript.instance.wm.ActivateEffect(true, 2);
            StartCoroutine(Delay());
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1f);
        PlayerScript.instance.wm.ActivateEffect(false, 2);
    }

    public void OnStop_SecondaryAttack()
    {
    }
}
