using UnityEngine;

namespace MH
{
	/// <summary>
	/// Each axis is its own bit, so axes combine with |. For example, X | Z is 5, and None is 0.
	/// </summary>
	public enum EAxis
	{
		None = 0x0,
		X    = 0x1 << 0,
		Y    = 0x1 << 1,
		Z    = 0x1 << 2,
	}

	public enum ESpace
	{
		World,
		Self,
	}

	public enum IKExecRes
	{
		SUCCESS,	// Reach Destination
		UNREACH_INLIMIT, // Not reach destination but in the range of movement
		UNREACH_EXCEEDLIMIT, // Target is too far away from joint to reach
	}

	public interface ISolver
	{
		void SetBones(Transform endJoint, int len);

		IKExecRes Execute(float weight = 1f);

		Vector3 Target { get; set; }

		int Count { get; }

		IKSolverType Type { get; }

		Transform[] GetJoints();
	}

    //Inverse Kinematics Solver Type
    public enum IKSolverType
    {
		/// <summary>
		/// END is 3, one past the last solver listed.
		/// </summary>
		TRI,
		TRI_LIMB,
		CCD,
		END
    };

	public enum LookAtMtd
	{
		XY,
		XZ,
		YX,
		YZ,
		ZX,
		ZY
	}
}
