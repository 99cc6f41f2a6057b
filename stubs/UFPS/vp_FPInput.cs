// Stand-in for UFPS (Ultimate FPS): vp_FPInput, turns the vp_Input bindings into the player's events each frame.
using UnityEngine;

public class vp_FPInput : MonoBehaviour
{
	public Vector2 MouseLookSensitivity = new Vector2(5f, 5f);
	public bool MouseLookInvert = false;

	vp_PlayerEventHandler m_Player;
	vp_FPController m_Controller;
	vp_FPCamera m_Camera;

	protected virtual void Awake()
	{
		m_Player = GetComponent<vp_PlayerEventHandler>();
		m_Controller = GetComponent<vp_FPController>();
		m_Camera = GetComponentInChildren<vp_FPCamera>();
	}

	protected virtual void OnDisable()
	{
		if (m_Controller != null)
			m_Controller.InputMove = Vector2.zero;
		if (m_Player != null)
			m_Player.Attack.TryStop();
	}

	protected virtual void Update()
	{
		if (m_Player.Dead.Active)
		{
			OnDisable();
			return;
		}
		if (m_Controller != null)
			m_Controller.InputMove = new Vector2(vp_Input.GetAxisRaw("Horizontal"), vp_Input.GetAxisRaw("Vertical"));
		// Raw mouse delta times sensitivity; UFPS's vp_FPInput also smooths it and can accelerate
		// it.
		if (m_Camera != null && m_Camera.enabled)
			m_Camera.Look(new Vector2(Input.GetAxis("Mouse X") * MouseLookSensitivity.x, Input.GetAxis("Mouse Y") * MouseLookSensitivity.y * (MouseLookInvert ? -1f : 1f)));

		// Run, crouch, zoom and reload inputs are never read, unlike UFPS.
		if (vp_Input.GetButton("Attack"))
			m_Player.Attack.TryStart();
		else
			m_Player.Attack.TryStop();

		if (vp_Input.GetButtonDown("Secondary Attack"))
			m_Player.SecondaryAttack.TryStart();
		else if (!vp_Input.GetButton("Secondary Attack"))
			m_Player.SecondaryAttack.TryStop();

		if (vp_Input.GetButtonDown("Jump") && !m_Player.Jump.TryStart())
			m_Player.DoubleJump.TryStart();

		for (int i = 1; i <= 7; i++)
			if (vp_Input.GetButtonDown("SetWeapon" + i))
				m_Player.SetWeapon.TryStart(i);
		if (vp_Input.GetButtonDown("SetPrevWeapon"))
			m_Player.SetPrevWeapon.Try();
		if (vp_Input.GetButtonDown("SetNextWeapon"))
			m_Player.SetNextWeapon.Try();
	}
}
