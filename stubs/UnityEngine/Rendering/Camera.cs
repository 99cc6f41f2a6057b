// Stand-in for the Unity engine (UnityEngine.dll): Camera (perspective projection computed from the transform, fieldOfView and Screen size).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> s_All = new List<Camera>();
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		internal override void Internal_OnCreated() { base.Internal_OnCreated(); s_All.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_All.Remove(this); }
		public static Camera main
		{
			get
			{
				foreach (var c in s_All)
					if (!c.m_Destroyed && c.enabled && c.gameObject.CompareTag("MainCamera") && !c.gameObject.m_IsAsset && c.gameObject.activeInHierarchy) return c;
				return null;
			}
		}
		/// <summary>
		/// aspect is always Screen.width over Screen.height and has no setter in this stub, unlike
		/// Unity, where a script can set it.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float t = Tan, z = Mathf.Abs(l.z) < 1E-06f ? 1E-06f : l.z;
			return new Vector3((l.x / (z * t * aspect) + 1f) * 0.5f, (l.y / (z * t) + 1f) * 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			float t = Tan;
			Vector3 d = transform.rotation * new Vector3((2f * v.x - 1f) * t * aspect, (2f * v.y - 1f) * t, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
	}
}
