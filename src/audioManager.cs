/*
 * Provides a coroutine that waits, then ramps an AudioSource's volume from its current level to a
 * target over a set duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class audioManager : MonoBehaviour
{
    public IEnumerator fade(AudioSource audioSource, float duration, float targetVol, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (audioSource != null)
        {
            float curTime = 0;
            float startVol = audioSource.volume;

            while (curTime < duration)
            {
                curTime += Time.deltaTime;
                // On the last frame curTime/duration can pass 1, and Lerp clamps it, so the volume
                // ends exactly at targetVol.
                audioSource.volume = Mathf.Lerp(startVol, targetVol, curTime / duration);
                yield return null;
            }

            yield break;
        }
    }
}
