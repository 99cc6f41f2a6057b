// Stand-in for UFPS (Ultimate FPS): vp_DamageInfo and vp_FPPlayerDamageHandler (Armor first, then Health; HUDDamageFlash; Dead).
using UnityEngine;

public class vp_DamageInfo
{
	public enum DamageType { Unknown, KillZone, Fall, Impact, Bullet, Explosion }

	public float Damage;
	public Transform Source;
	public DamageType Type;

	public vp_DamageInfo(float damage, Transform source, DamageType type = DamageType.Unknown)
	{
		Damage = damage;
		Source = source;
		Type = type;
	}
}

public class vp_FPPlayerDamageHandler : vp_Component
{
	public float MaxHealth = 100f, CurrentHealth = 100f;
	public float MaxArmor = 100f, CurrentArmor = 0f;



	public virtual void Damage(float damage)
	{
		Damage(new vp_DamageInfo(damage, null));
	}

	public virtual void Damage(vp_DamageInfo info)
	{
		if (m_Player == null || m_Player.Dead.Active || (PlayerScript.instance != null && PlayerScript.instance.invincible))
			return;
		float armor = m_Player.Armor.Get();
		float absorbed = Mathf.Min(Mathf.Max(armor, 0f), info.Damage);
		m_Player.Armor.Set(armor - absorbed);
		m_Player.Health.Set(m_Player.Health.Get() - (info.Damage - absorbed));
		m_Player.HUDDamageFlash.Send(info);
		if (m_Player.Health.Get() <= 0f && !m_Player.Dead.Active)
			m_Player.Dead.Start();
	}

	protected virtual float OnValue_Health { get { return CurrentHealth; } set { CurrentHealth = value; } }
	protected virtual float OnValue_MaxHealth { get { return MaxHealth; } set { MaxHealth = value; } }
	protected virtual float OnValue_Armor { get { return CurrentArmor; } set { CurrentArmor = value; } }
	protected virtual float OnValue_MaxArmor { get { return MaxArmor; } set { MaxArmor = value; } }
}
