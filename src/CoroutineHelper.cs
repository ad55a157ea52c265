/*
 * Lets code without its own MonoBehaviour run coroutines by starting them on the shared
 * CoroutineHelper singleton. On top of that it can run an action after a delay in seconds or after
 * a number of frames.
 */
using System.Collections;
using UnityEngine;

public class CoroutineHelper : MonoSingleton<CoroutineHelper>
{
    protected CoroutineHelper() {}

    public static void Execute(IEnumerator coroutine)
    {
        Instance.StartCoroutine(coroutine);
    }

    public static void Delay(System.Action action, float delay)
    {
        Execute(DelayCR(action, delay));
    }

    public static void DelayFrame(System.Action action, int numFrames = 1)
    {
        Execute(DelayFramesCR(action, numFrames));
    }

    static IEnumerator DelayCR(System.Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action.Invoke();
    }

    static IEnumerator DelayFramesCR(System.Action action, int numFrames)
    {
        // Each pass waits for the end of a frame, so numFrames 1 runs the action at the end of the
        // current frame. With zero or fewer frames the action runs at once, inside Execute.
        for (int i = 0; i < numFrames; ++i)
        {
            yield return new WaitForEndOfFrame();
        }
        action.Invoke();
    }
}
