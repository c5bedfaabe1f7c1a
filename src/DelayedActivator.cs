/*
 * One-shot helpers that run a callback after a delay and then destroy the GameObject they sit on,
 * so each belongs on its own disposable object. The targeted variant skips the callback for a null
 * target. After the delay, it waits frame by frame until the target's Activate flag is set.
 */
using System.Collections;
using Assets.Script.Common;
using UnityEngine;

public class DelayedActivator : MonoBehaviour
{
    public void Play(float delay, System.Action action)
    {
        // A zero or negative delay runs the action synchronously inside Play.
        if (delay <= 0.0f)
        {
            action();
            Destroy(gameObject);
            return;
        }

        StartCoroutine(ActionCoroutine(delay, action));
    }

    IEnumerator ActionCoroutine(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
        Destroy(gameObject);
    }
}


public class DelayedTargetActivator : MonoBehaviour
{
    public void Play(float delay, ITarget target, System.Action<ITarget> action)
    {
        if (Util.IsNull(target))
        {
            Destroy(gameObject);
            return;
        }

        if (NoDelay(delay, target))
        {
            action(target);
            Destroy(gameObject);
            return;
        }

        StartCoroutine(TargetActionCoroutine(delay, target, action));
    }

    static bool NoDelay(float delay, ITarget target)
    {
        return (delay <= 0.0f && Util.IsNull(target) == false && target.Activate);
    }

    IEnumerator TargetActionCoroutine(float delay, ITarget target, System.Action<ITarget> action)
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            if (Util.IsNull(target))
                break;
            // An inactive target is polled again next frame. If it becomes null meanwhile, the
            // object is destroyed without calling the action.
            if (target.Activate == false)
            {
                yield return null;
                continue;
            }
            action(target);
            break;
        }
        Destroy(gameObject);
    }
}
