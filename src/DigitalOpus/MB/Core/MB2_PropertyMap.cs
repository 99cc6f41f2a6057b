/*
 * Declares lightmap UV2 options, a log-level scale, a progress callback signature and the
 * TextureBlender contract that per-shader implementations provide.
 */
using UnityEngine;
namespace DigitalOpus.MB.Core
{
	public enum MB2_LightmapOptions
	{
		preserve_current_lightmapping,
		ignore_UV2,
		copy_UV2_unchanged,
		generate_new_UV2_layout,
		copy_UV2_unchanged_to_separate_rects
	}
	public interface TextureBlender
	{
		bool DoesShaderNameMatch(string shaderName);
		void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);
		Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);
		bool NonTexturePropertiesAreEqual(Material a, Material b);
		void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);
		Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
	}
	/// <summary>
	/// Values run from 0 to 5 in declaration order, from none through trace.
	/// </summary>
	public enum MB2_LogLevel {
		none,
		error,
		warn,
		info,
		debug,
		trace
	}
	/// <summary>
	/// Receives a status message together with a float progress value.
	/// </summary>
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
