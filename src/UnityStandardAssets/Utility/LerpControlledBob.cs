/*
 * A coroutine ramps an offset from zero up to BobAmount over BobDuration, then back down to zero;
 * Offset() reads the current value.
 */
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	[System.Serializable]
	public class LerpControlledBob
	{
		public float BobDuration;
		public float BobAmount;
		private float m_Offset = 0f;

        public float Offset()
        {
            return m_Offset;
        }

		public IEnumerator DoBobCycle()
		{
            float t = 0f;
            // If BobDuration is zero or negative, both loops are skipped and the offset simply
            // ends at zero.
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount, 0f,  t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // The last lerp runs while t is still below BobDuration, so the value is set to
            // exactly zero here.
            m_Offset = 0f;
		}


	}
}
