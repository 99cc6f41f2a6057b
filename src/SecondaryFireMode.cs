/*
 * Base for weapon secondary modes: holds cooldown state and upgrade flags, registers with the
 * player's event handler when enabled, and unregisters when disabled or when a weapon change
 * starts.
 */
using UnityEngine;

public class SecondaryFireMode : MonoBehaviour{

	public vp_PlayerEventHandler m_Player;
	public float lastUse;
	public float cooldown;
	public bool[] secondaryUpgrades;

	protected virtual void OnEnable() {

		m_Player = PlayerScript.instance.m_Player;

		if (m_Player != null)
			m_Player.Register(this);

		// Allows no use for 0.5 s after enabling, while keeping any longer pending cooldown.
		lastUse = Mathf.Max(lastUse, Time.time + 0.5f);

	}

	protected virtual void OnDisable() {

		if(m_Player != null)
			m_Player.Unregister(this);

	}

	protected virtual void Unregister() {

		m_Player.Unregister(this);

	}

	protected virtual void OnStart_SetWeapon() {

		m_Player.Unregister(this);

	}


	protected virtual void OnStop_SetWeapon() {
	}

}
