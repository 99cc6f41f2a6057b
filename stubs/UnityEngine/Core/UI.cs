// Stand-in for the Unity engine (UnityEngine.dll): the UnityEngine.UI namespace, imported by src but with no type used.
namespace UnityEngine.UI
{
	public static class UIStandIn { }
}
