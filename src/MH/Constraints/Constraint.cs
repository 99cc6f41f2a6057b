/*
 * Declares clamp regions, transform channels and ELimitEuler, a flag mask in which XYZ equals 7.
 */
using UnityEngine;

namespace MH.Constraints
{
	public enum EClampRegion
	{
		Inside,
		Outside,
		OnSurface
	}

	public enum ELimitEuler
	{
		None,
		X = 1 << 0,
		Y = 1 << 1,
		Z = 1 << 2,
		XYZ = X | Y | Z,
	}

	public enum ETransformData
	{
		Position,
		Rotation,
		Scale
	}
}
