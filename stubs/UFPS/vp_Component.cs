// Stand-in for UFPS (Ultimate FPS): vp_Component, the base of the player's UFPS parts: registered with the player's event handler while enabled.
using UnityEngine;

public class vp_Component : MonoBehaviour
{
	protected vp_PlayerEventHandler m_Player;

	protected virtual void OnEnable()
	{
		m_Player = vp_PlayerEventHandler.Find(transform);
		if (m_Player != null)
			m_Player.Register(this);
	}

	protected virtual void OnDisable()
	{
		if (m_Player != null)
			m_Player.Unregister(this);
	}
}
