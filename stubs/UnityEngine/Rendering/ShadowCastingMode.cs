// Stand-in for the Unity engine (UnityEngine.dll): the UnityEngine.Rendering namespace (src only imports it; ShadowCastingMode makes it exist).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
