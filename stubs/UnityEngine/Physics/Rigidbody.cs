// Stand-in for the Unity engine (UnityEngine.dll): Rigidbody (no solver: non-kinematic bodies integrate velocity and gravity; a falling one
// comes to rest on the first solid collider below it that is not part of its own object tree), ForceMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();
		public bool isKinematic, useGravity = true;
		public float mass = 1f, drag;
		public Vector3 velocity, angularVelocity;
		internal override void Internal_OnCreated() { base.Internal_OnCreated(); s_All.Add(this); }
		internal override void Internal_OnDestroyed() { base.Internal_OnDestroyed(); s_All.Remove(this); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * dt / mass; break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = Vector3.Distance(transform.position, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
			AddForce((d.sqrMagnitude > 1E-08f ? d.normalized : Vector3.up) * f, mode);
		}
		// the body's lowest point (its solid collider's, else its position) meets a solid collider within a fall of -dy, or is sunk
		// less than 1 m below the body's top into one (as a body killed rising from the ground): set down on its top
		bool Land(Transform t, float dy)
		{
			Collider c = GetComponent<Collider>();
			bool solid = c != null && c.enabled && !c.isTrigger;
			Bounds b = solid ? c.bounds : new Bounds(t.position, Vector3.zero);
			if (!Physics.ClosestHit(new Ray(new Vector3(b.center.x, b.max.y + 1f, b.center.z), Vector3.down), 2f * b.extents.y + 1f - dy, Physics.DefaultRaycastLayers, t.root, false, out RaycastHit hit)) return false;
			t.position += new Vector3(0f, hit.point.y - b.min.y, 0f);
			return true;
		}
		internal void Integrate(float dt)
		{
			if (isKinematic || m_Destroyed || !gameObject.activeInHierarchy || gameObject.m_IsAsset) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
			Transform t = transform;
			if (useGravity && velocity.y < 0f && Land(t, velocity.y * dt)) velocity = angularVelocity = Vector3.zero;
			if (velocity.sqrMagnitude > 0f && t.position.y > -1000f) t.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity) * t.rotation;
		}
	}
}
