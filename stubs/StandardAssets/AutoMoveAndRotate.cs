// Stand-in for Unity Standard Assets: Utility.AutoMoveAndRotate.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class AutoMoveAndRotate : MonoBehaviour
	{
		public Vector3andSpace moveUnitsPerSecond = new Vector3andSpace();
		public Vector3andSpace rotateDegreesPerSecond = new Vector3andSpace();

		void Update()
		{
			float dt = Time.deltaTime;
			transform.Translate(moveUnitsPerSecond.value * dt, moveUnitsPerSecond.space);
			// The asset turns in the move vector's space too.
			transform.Rotate(rotateDegreesPerSecond.value * dt, moveUnitsPerSecond.space);
		}

		[Serializable]
		public class Vector3andSpace
		{
			public Vector3 value;
			public Space space = Space.Self;
		}
	}
}
