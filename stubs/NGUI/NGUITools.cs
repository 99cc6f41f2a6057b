// Stand-in for NGUI: NGUITools, Localization.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}

public static class Localization
{
	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		// Only saves the name; NGUI's Localization also loads that language's strings.
		set { PlayerPrefs.SetString("Language", value); }
	}
}
