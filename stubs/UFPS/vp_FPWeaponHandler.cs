// Stand-in for UFPS (Ultimate FPS): vp_FPWeaponHandler, wields one of PlayerScript.WeaponShooters (1-based SetWeapon).
using UnityEngine;

public class vp_FPWeaponHandler : MonoBehaviour
{
	public int StartWeapon = 0;		// 1-based, 0 = none
	public float SwitchDuration = 0.2f;	// SetWeapon stays active this long (OnStop_SetWeapon after it)

	vp_PlayerEventHandler m_Player;
	int m_Current;

	vp_WeaponShooter[] Weapons
	{
		get
		{
			// Weapons are taken from PlayerScript, not from child weapon components as in UFPS.
			PlayerScript ps = GetComponent<PlayerScript>();
			return ps != null && ps.WeaponShooters != null ? ps.WeaponShooters : new vp_WeaponShooter[0];
		}
	}

	protected virtual void Awake()
	{
		m_Player = GetComponent<vp_PlayerEventHandler>();
		m_Player.SetWeapon.AutoDuration = SwitchDuration;
		foreach (vp_WeaponShooter w in Weapons)
			if (w != null)
				w.gameObject.SetActive(false);
	}

	protected virtual void OnEnable()
	{
		m_Player.Register(this);
	}

	protected virtual void OnDisable()
	{
		m_Player.Unregister(this);
	}

	protected virtual void Start()
	{
		if (StartWeapon > 0)
			m_Player.SetWeapon.TryStart(StartWeapon);
	}

	protected virtual bool CanStart_SetWeapon()
	{
		int i = m_Player.SetWeapon.Argument is int ? (int)m_Player.SetWeapon.Argument : 0;
		return i >= 1 && i <= Weapons.Length && i != m_Current && Weapons[i - 1] != null;
	}

	protected virtual void OnStart_SetWeapon()
	{
		// The switch is instant; UFPS unwields the old weapon first and wields the new one when
		// SetWeapon stops.
		int n = (int)m_Player.SetWeapon.Argument;
		vp_WeaponShooter[] w = Weapons;
		if (m_Current > 0 && w[m_Current - 1] != null)
			w[m_Current - 1].gameObject.SetActive(false);
		m_Current = n;
		w[n - 1].gameObject.SetActive(true);
	}

	bool Cycle(int step)
	{
		int count = Weapons.Length;
		for (int k = 1; k <= count; k++)
		{
			int i = ((m_Current - 1 + step * k) % count + count) % count + 1;
			if (m_Player.SetWeapon.TryStart(i))
				return true;
		}
		return false;
	}

	protected virtual bool OnAttempt_SetPrevWeapon() { return Cycle(-1); }
	protected virtual bool OnAttempt_SetNextWeapon() { return Cycle(1); }

	protected virtual int OnValue_CurrentWeaponIndex { get { return m_Current; } }
	protected virtual int OnValue_CurrentWeaponID { get { return m_Current; } }
	protected virtual bool OnValue_CurrentWeaponWielded { get { return m_Current > 0; } }
}
