// Stand-in for Unity Standard Assets: ImageEffects.Antialiasing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public enum AAMode { FXAA2 = 0, FXAA3Console = 1, FXAA1PresetA = 2, FXAA1PresetB = 3, NFAA = 4, SSAA = 5, DLAA = 6 }

	public class PostEffectsBase : MonoBehaviour { }

	/// <summary>
	/// Mode is only stored; no image filtering happens here, unlike Standard Assets.
	/// </summary>
	public class Antialiasing : PostEffectsBase
	{
		public AAMode mode = AAMode.FXAA3Console;
	}
}
