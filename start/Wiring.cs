using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// What Unity's scene serialisation would have given the components of a scene built in code: builders set the
/// values the code reads, Fill gives every other serialized field a blank value of its kind.
/// </summary>
public static class Wiring
{
	/// <summary>
	/// A new GameObject under parent (a root when parent is null).
	/// </summary>
	public static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A new child holding a T.
	/// </summary>
	public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Child(parent, name, active).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name)
	{
		return Add<UILabel>(parent, name);
	}

	/// <summary>
	/// Sets owner's array field to n new children of the owner named field0, field1 ... (GameObjects or components).
	/// </summary>
	public static T[] Array<T>(Component owner, string field, int n) where T : UnityEngine.Object
	{
		T[] a = new T[n];
		for (int i = 0; i < n; ++i) a[i] = (T)Blank(typeof(T), owner.gameObject, field + i);
		owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, a);
		return a;
	}

	/// <summary>
	/// Walks every component under the roots (inactive ones and prefabs too) and fills the serialized fields still null.
	/// </summary>
	public static void Fill(params GameObject[] roots)
	{
		List<MonoBehaviour> done = new List<MonoBehaviour>();
		bool more = true;
		while (more)
		{
			more = false;
			foreach (GameObject root in roots)
			{
				foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
				{
					if (done.Contains(mb)) continue;
					done.Add(mb);
					more = true;
					FillObject(mb, mb.gameObject, Concrete(mb.GetType()) != null ? -1 : 0);
				}
			}
		}
	}

	/// <summary>
	/// depth -1: a widget, whose optional object references stay null, as NGUI expects.
	/// </summary>
	static void FillObject(object o, GameObject owner, int depth)
	{
		for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
				object v = f.GetValue(o);
				if (v is UnityEngine.Object uo ? (bool)uo : v != null)
				{
					if (depth < 5 && IsSerializableClass(f.FieldType)) FillObject(v, owner, depth + 1);
					continue;
				}
				if (depth < 0 && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
				v = Blank(f.FieldType, owner, f.Name);
				if (v == null && depth < 5 && IsSerializableClass(f.FieldType))
				{
					v = Activator.CreateInstance(f.FieldType, true);
					FillObject(v, owner, depth + 1);
				}
				if (v != null) f.SetValue(o, v);
			}
		}
	}

	static bool IsSerializableClass(Type t)
	{
		return t.IsClass && !t.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
	}

	/// <summary>
	/// A blank value of type t: "", an empty array or list, or a placeholder asset / child object named name;
	/// null for game-logic components and what Unity would not serialise.
	/// </summary>
	static object Blank(Type t, GameObject owner, string name)
	{
		if (t == typeof(string)) return "";
		if (t.IsArray) return t.GetArrayRank() == 1 ? System.Array.CreateInstance(t.GetElementType(), 0) : null;
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
		if (t == typeof(GameObject)) return Child(owner, name);
		if (t == typeof(Transform)) return Child(owner, name).transform;
		if (t == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
		if (t == typeof(Material)) return new Material((Shader)null);
		if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2);
		if (t == typeof(AudioMixer)) return new AudioMixer();
		Type c = Concrete(t);
		if (c == null) return null;
		Component comp = Child(owner, name).AddComponent(c);
		return comp;
	}

	/// <summary>
	/// The component type to add for a field of type t: engine components and NGUI / HUD Text widgets only.
	/// </summary>
	static Type Concrete(Type t)
	{
		if (!typeof(Component).IsAssignableFrom(t) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
		bool engine = t.Assembly == typeof(Component).Assembly;
		bool widget = typeof(UIRect).IsAssignableFrom(t) || typeof(UIWidgetContainer).IsAssignableFrom(t) || typeof(UITweener).IsAssignableFrom(t) || t == typeof(UIScrollView) || t == typeof(HUDText);
		if (!engine && !widget) return null;
		if (!t.IsAbstract) return t;
		if (t == typeof(Collider)) return typeof(BoxCollider);
		if (t == typeof(Renderer)) return typeof(MeshRenderer);
		if (t == typeof(UITweener)) return typeof(TweenAlpha);
		if (t == typeof(UIRect) || t == typeof(UIWidget)) return typeof(UIWidget);
		if (t == typeof(UIBasicSprite)) return typeof(UISprite);
		if (t == typeof(UIWidgetContainer)) return typeof(UIButton);
		return null;
	}
}
