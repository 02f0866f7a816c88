using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{

    [Serializable]
    public class LerpControlledBob
    {


        public float BobDuration;
        public float BobAmount;

        private float m_Offset      ;           // the offset that's added to the camera's position to make the head bob


        public float Offset()
        {

            return m_Offset;

        }


        /// <summary>
        /// One bob: the offset rises linearly from 0 to BobAmount over BobDuration, then falls
        /// back. For example, a duration of 0.2 takes 0.4 s in total.
        /// </summary>
        public IEnumerator DoBobCycle()
        {
            // make the camera move down slightly
            float t = 0f;
            // A BobDuration of zero or less skips both loops.
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(0f, BobAmount, t/BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while (t < BobDuration)
            {
                m_Offset = Mathf.Lerp(BobAmount,0f, t / BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Reset exactly to 0, because the last lerp step stops short of t = BobDuration.
            m_Offset = 0f;

        }
    }
}
