/*
 * Coroutine tweens that call the callback each frame with a value lerped by the elapsed fraction,
 * then once more with exactly endValue. To uses scaled Time.time, while RealtimeTo uses
 * realtimeSinceStartup and keeps running when timeScale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class pTween 
{
    public static IEnumerator To(float duration, float startValue, float endValue, Action<float> callback)
    {
        float start = Time.time;
        float end = start + duration;
        float durationInv = 1f / duration;
        // t * durationInv - startMulDurationInv equals (t - start) / duration; for example, with a
        // duration of 2 and 1 second elapsed it gives 0.5.
        float startMulDurationInv = start / duration;
        for (float t = Time.time; t < end; t = Time.time)
        {
            callback(Mathf.Lerp(startValue, endValue, t * durationInv - startMulDurationInv));
            yield return 0;
        }

        // This final call makes sure endValue is reached even if the last frame fell short; with a
        // duration of zero or less the loop is skipped and only this call runs.
        callback(endValue);
    }

    public static IEnumerator RealtimeTo(float duration, float startValue, float endValue, Action<float> callback)
    {
        float start = Time.realtimeSinceStartup;
        float end = start + duration;
        float durationInv = 1f / duration;
        float startMulDurationInv = start / duration;
        for (float t = Time.realtimeSinceStartup; t < end; t = Time.realtimeSinceStartup)
        {
            callback(Mathf.Lerp(startValue, endValue, t * durationInv - startMulDurationInv));
            yield return 0;
        }

        callback(endValue);
    }

    /// <summary>
    /// Shorthand that tweens from 0 to 1 on scaled time.
    /// </summary>
    public static IEnumerator To(float duration, Action<float> callback)
    {
        return To(duration, 0f, 1f, callback);
    }
}
