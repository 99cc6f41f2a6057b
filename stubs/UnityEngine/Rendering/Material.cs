// Stand-in for the Unity engine (UnityEngine.dll): Shader, Material, Texture, Texture2D (a real pixel buffer), RenderSettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; m_Name = source.m_Name;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}
		T Get<T>(string name, T def) { return m_Props.TryGetValue(name, out object v) && v is T t ? t : def; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		[NonSerialized] internal int m_Width, m_Height;
		public TextureWrapMode wrapMode;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width; m_Height = height;
			m_Pixels = new Color[width * height];
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color(0.804f, 0.804f, 0.804f, 0.804f);
		}
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
			else { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
			return y * m_Width + x;
		}
		public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = color; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		/// <summary>
		/// A short array silently fills only the leading pixels, unlike Unity, which rejects fewer
		/// than width times height colors.
		/// </summary>
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		public Color32[] GetPixels32() { return Array.ConvertAll(m_Pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i]; }
		/// <summary>
		/// An empty body here, unlike Unity, where Apply uploads the set pixels to the GPU; reads
		/// in this stub already see every change.
		/// </summary>
		public void Apply() { }
	}

	public static class RenderSettings
	{
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
	}
}
