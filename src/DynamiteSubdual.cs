using UnityEngine;

/// <summary>
/// Works on every thrown dynamite while enabled, with no button and no cooldown. The dynamite gets
/// a SubdualGrenade that pulls enemies in until it explodes: radius 4, plus 3 per upgrade.
/// </summary>
public class DynamiteSubdual : SecondaryFireMode
{
	vp_Grenade watched;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	void Update()
	{
		vp_Grenade g = PlayerScript.instance.lastGrenade;
		if (g && g != watched)
		{
			watched = g;
			SubdualGrenade sg = g.GetComponent<SubdualGrenade>();
			if (!sg)
				sg = g.gameObject.AddComponent<SubdualGrenade>();
			sg.radius = 4f + (secondaryUpgrades[0] ? 3f : 0f) + (secondaryUpgrades[1] ? 3f : 0f);
			sg.enabled = true;
		}
	}
}
