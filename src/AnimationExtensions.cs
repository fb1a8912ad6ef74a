/*
 * Provides coroutine helpers for Unity's legacy Animation component: each variant starts a clip,
 * optionally after a delay, and then polls once per frame until the component stops playing before
 * calling onComplete. Other variants call onStart right after Play and onUpdate on every polled
 * frame. The helpers return IEnumerator, so they do their work only when run through
 * StartCoroutine. Reset poses a clip at its first or last frame and leaves it stopped.
 */
using UnityEngine;
using System.Collections;

public static class AnimationExtensions
{
    public static IEnumerator PlayWithOptions(this Animation animation, string animName, System.Action onComplete)
    {
        animation.Play(animName);
        // isPlaying without a name covers the whole component, so completion waits for every clip
        // on it to stop, not just animName.
        while (animation.isPlaying)
        {
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator BlendWithOptions(this Animation animation, string animName, System.Action onComplete)
    {
        animation.Blend(animName);
        while (animation.isPlaying)
        {
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator PlayWithOptions(this Animation animation, string animName, float delay, System.Action onComplete)
    {
        // WaitForSeconds counts scaled time, so a time scale of zero holds the clip back.
        yield return new WaitForSeconds(delay);
        animation.Play(animName);
        while (animation.isPlaying)
        {
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator PlayWithOptions(this Animation animation, string animName, System.Action onStart, System.Action onComplete)
    {
        animation.Play(animName);
        // onStart runs in the same frame as Play, after the clip has started.
        onStart();
        while (animation.isPlaying)
        {
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator PlayWithOptions(this Animation animation, string animName, float delay, System.Action onStart, System.Action onComplete)
    {
        yield return new WaitForSeconds(delay);
        animation.Play(animName);
        onStart();
        while (animation.isPlaying)
        {
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator PlayWithOptions(this Animation animation, string animName, System.Action onStart, System.Action onUpdate, System.Action onComplete)
    {
        animation.Play(animName);
        onStart();
        while (animation.isPlaying)
        {
            // onUpdate runs before each yield, including the first frame, and does not run again
            // once playing stops.
            onUpdate();
            yield return null;
        }
        onComplete();
    }

    public static IEnumerator PlayWithOptions(this Animation animation, string animName, float delay, System.Action onStart, System.Action onUpdate, System.Action onComplete)
    {
        yield return new WaitForSeconds(delay);

        animation.Play(animName);
        onStart();
        while (animation.isPlaying)
        {
            onUpdate();
            yield return null;
        }
        onComplete();
    }

    /// <summary>
    /// Rewinds and plays the clip, jumps to normalizedTime 1 when reverse is true, and then samples
    /// it so the pose is applied at once. Stop leaves the object in that first-frame or last-frame
    /// pose.
    /// </summary>
    public static void Reset(this Animation animation, string animName, bool reverse)
    {
        animation.Rewind();
        animation.Play(animName);

        if (reverse)
        {
            animation[animName].normalizedTime = 1;
        }

        animation.Sample();
        animation.Stop();
    }
}
