// Stand-in for UFPS (Ultimate FPS): vp_Utility, vp_TimeUtility, vp_SurfaceManager, vp_ImpactEvent.
using UnityEngine;

public static class vp_Utility
{
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate<Object>(original, position, rotation);
	}
}

public static class vp_TimeUtility
{
	// eases Time.timeScale toward the target (called every frame)
	public static void FadeTimeScale(float targetTimeScale, float fadeSpeed)
	{
		if (Time.timeScale == targetTimeScale)
			return;
		float t = Mathf.Lerp(Time.timeScale, targetTimeScale, Mathf.Min(1f, Time.deltaTime * 60f * fadeSpeed));
		Time.timeScale = Mathf.Abs(t - targetTimeScale) < 0.01f ? targetTimeScale : t;
	}
}

// an impact sound/effect set (an asset in UFPS); nothing is shown here
public class vp_ImpactEvent
{
}

public static class vp_SurfaceManager
{
	public static bool SpawnEffect(RaycastHit hit, vp_ImpactEvent impactEvent, AudioSource audioSource = null, bool allowDecal = true)
	{
		return impactEvent != null;
	}
}
