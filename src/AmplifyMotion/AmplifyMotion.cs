/*
 * Declares enums for kinds of tracked objects and for four quality levels.
 */
using UnityEngine;
using UnityEngine.Rendering;
namespace AmplifyMotion
{
	public enum ObjectType
	{
		None = 0,
		Solid,
		Skinned,
		Cloth,
		Particle
	}
	public enum Quality
	{
		Mobile = 0,
		Standard,
		Standard_SM3,
		SoftEdge_SM3
	}
}
