/*
 * Declares the spline type choices and the two twist methods.
 */
using UnityEngine;

namespace MH.Curves
{
	public enum ESplineType
	{
		CatmullRomUniform,
		CatmullRomCentripetal,
		Bezier
	}

	public enum ETwistMethod
	{
		YUp,
		Minimum
	}
}
