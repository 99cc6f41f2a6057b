// Stand-in for UFPS (Ultimate FPS): vp_FPController, moves the player (the engine's CharacterController if any, else the transform), jumps, pushes.
using UnityEngine;

public class vp_FPController : vp_Component
{
	public float MotorSpeed = 5f;		// metres per second at state "Agile0"
	public float JumpSpeed = 6f;		// with Gravity 20: up and down in 0.6 s
	public float Gravity = 20f;
	public float ForceScale = 8f;		// ForceImpact units -> metres per second
	[System.NonSerialized]
	public Vector2 InputMove;

	Vector3 m_Velocity, m_External;
	float m_FallSpeed, m_GroundY;
	bool m_Grounded = true, m_Floor;

	protected override void OnDisable()
	{
		base.OnDisable();
		m_Velocity = Vector3.zero;
	}

	// Agile n: speed x (1 + 0.1 n); Slomo: normal speed relative to slowed time
	float SpeedFactor()
	{
		float f = 1f;
		for (int n = 1; n <= 5; n++)
			if (m_Player.StateEnabled("Agile" + n))
				f = 1f + 0.1f * n;
		if (m_Player.StateEnabled("Slomo") && Time.timeScale > 0f)
			f /= Time.timeScale;
		return f;
	}

	protected virtual void Update()
	{
		float dt = Time.deltaTime;
		if (dt <= 0f)
			return;
		Transform tr = transform;
		Vector2 input = m_Player.Dead.Active ? Vector2.zero : InputMove;
		if (input.magnitude > 1f)
			input = input / input.magnitude;
		Vector3 move = (tr.forward * input.y + tr.right * input.x) * MotorSpeed * SpeedFactor() + m_External;
		m_External = m_External * Mathf.Max(0f, 1f - 3f * dt);
		Vector3 p = tr.position;
		if (!m_Grounded)
			m_FallSpeed -= Gravity * dt;
		move = move * dt;
		move.y = m_Grounded ? -0.1f : m_FallSpeed * dt;
		CharacterController cc = GetComponent<CharacterController>();
		if (cc != null && cc.enabled && (m_Grounded || m_Floor))
		{
			// the engine's controller follows the floor below; stepping off a ledge starts a fall
			cc.Move(move);
			if (m_Grounded && !cc.isGrounded)
				Leave(0f);
			else if (!m_Grounded && m_FallSpeed <= 0f && cc.isGrounded)
				Land();
		}
		else
		{
			// no floor: up and down back to the height the jump started from
			if (m_Grounded)
				move.y = 0f;
			Vector3 np = p + move;
			if (!m_Grounded && m_FallSpeed < 0f && np.y <= m_GroundY)
			{
				np.y = m_GroundY;
				Land();
			}
			tr.position = np;
		}
		m_Velocity = (tr.position - p) / dt;
	}

	void Land()
	{
		m_Grounded = true;
		m_FallSpeed = 0f;
		m_Player.Jump.Stop();
		m_Player.DoubleJump.Stop();
	}

	void Leave(float upSpeed)
	{
		if (m_Grounded)
		{
			m_GroundY = transform.position.y;
			RaycastHit hit;
			m_Floor = Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, 1000f);
		}
		m_Grounded = false;
		m_FallSpeed = upSpeed;
	}

	protected virtual bool CanStart_Jump() { return m_Grounded && enabled; }
	protected virtual void OnStart_Jump() { Leave(JumpSpeed); }
	protected virtual bool CanStart_DoubleJump() { return !m_Grounded && enabled; }
	protected virtual void OnStart_DoubleJump() { Leave(JumpSpeed); }

	protected virtual void OnMessage_ForceImpact(Vector3 force)
	{
		m_External += new Vector3(force.x, 0f, force.z) * ForceScale;
		if (force.y > 0f)
			Leave(Mathf.Max(m_FallSpeed, 0f) + force.y * ForceScale);
	}

	protected virtual Vector3 OnValue_Velocity { get { return m_Velocity; } }
}
