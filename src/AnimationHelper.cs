/*
 * Runs time-based tweens as coroutines on one persistent instance. Animate starts a coroutine that
 * passes a 0..1 progress value to a callback each frame, ends with an exact 1, and then calls an
 * optional finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
    /// <summary>
    /// Hosts every coroutine, so Animate and Cancel need an instance that has already run Awake.
    /// </summary>
    private static AnimationHelper inst;

    private void Awake()
    {
        EnforceSingleton();
    }

    private void EnforceSingleton()
    {
        if (inst == null) {
            inst = this;
        } else if (inst != this) {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public static Coroutine Animate(float startTime, float duration, Action<float> onUpdate, Action onFinish = null)
    {
        return inst.StartCoroutine(AnimateCoroutine(startTime, duration, onUpdate, onFinish));
    }

    static IEnumerator AnimateCoroutine(float startTime, float duration, Action<float> onUpdate, Action onFinish)
    {
        float endTime = startTime + duration;

        while (Time.time < endTime) {
            // Example: with startTime 10 and duration 2, the callback gets 0.5 when Time.time is
            // 11. The clamp keeps progress within 0..1 even if startTime is set ahead of or behind
            // the current time.
            onUpdate(Mathf.Clamp01((Time.time - startTime) / duration));
            yield return null;
        }

        // The loop can exit before progress reaches 1, so 1 is sent explicitly; the finish
        // callback runs one frame later.
        onUpdate(1.0f);
        yield return null;

        if (onFinish != null) {
            onFinish();
        }

        yield return null;
    }

    static void Cancel(ref Coroutine coroutine)
    {
        if (coroutine != null) {
            inst.StopCoroutine(coroutine);
            coroutine = null;
        }
    }
}
