// Stand-in for UFPS (Ultimate FPS): vp_FPCamera, pitches the camera and yaws the player; field of view.
using UnityEngine;

public class vp_FPCamera : vp_Component
{
	public float RenderingFieldOfView = 60f;
	public float PitchLimit = 80f;

	Camera m_Camera;
	float m_Pitch, m_Yaw, m_AppliedFov = -1f;

	protected virtual void Awake()
	{
		m_Camera = GetComponent<Camera>();
		if (transform.parent != null)
			m_Yaw = transform.parent.eulerAngles.y;
	}


	// look delta in degrees: x turns the player, y raises the view
	public void Look(Vector2 delta)
	{
		m_Yaw += delta.x;
		m_Pitch = Mathf.Clamp(m_Pitch - delta.y, -PitchLimit, PitchLimit);
		Apply();
	}

	void Apply()
	{
		if (transform.parent != null)
			transform.parent.rotation = Quaternion.Euler(0f, m_Yaw, 0f);
		transform.localRotation = Quaternion.Euler(m_Pitch, 0f, 0f);
	}

	protected virtual void LateUpdate()
	{
		if (m_Camera != null && RenderingFieldOfView != m_AppliedFov)
		{
			m_Camera.fieldOfView = RenderingFieldOfView;
			m_AppliedFov = RenderingFieldOfView;
		}
	}

	// x = pitch, y = yaw
	protected virtual Vector2 OnValue_Rotation
	{
		get { return new Vector2(m_Pitch, m_Yaw); }
		set
		{
			m_Pitch = value.x;
			m_Yaw = value.y;
			Apply();
		}
	}
}
