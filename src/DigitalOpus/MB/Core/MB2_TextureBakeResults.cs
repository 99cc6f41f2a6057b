/*
 * Declares the choices of texture packing algorithm and of validation depth.
 */
using UnityEngine;
namespace DigitalOpus.MB.Core
{
	public enum MB2_PackingAlgorithmEnum
	{
		UnitysPackTextures,
		MeshBakerTexturePacker,
		MeshBakerTexturePacker_Fast
	}
	public enum MB2_ValidationLevel
	{
		none,
		quick,
		robust
	}
}
