// Stand-in for the Unity engine (UnityEngine.dll): Renderer (per-instance material copies as in Unity), MeshRenderer, LineRenderer, TrailRenderer, Light, OcclusionPortal.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Owned;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; else m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; m_Owned = false; }
		}
		void Own()
		{
			// Art is blank here: a renderer without a material gets a plain one with a small blank texture.
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { mainTexture = new Texture2D(8, 8) } };
			if (m_Owned) return;
			m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
			m_Owned = true;
		}
		public Material material
		{
			get { Own(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { Own(); if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] materials { get { Own(); return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Owned = true; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}


	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public sealed class OcclusionPortal : Component
	{
		public bool open = true;
	}
}
