using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Project-wide MonoBehaviour base with delayed-action coroutines. It declares no Awake or
/// Update, so the subclasses' own virtual chains are the ones Unity calls.
/// </summary>
public class MonoEnhance : MonoBehaviour
{
    public MonoEnhance()
    {
    }

    /// <summary>
    /// Waits dTime seconds, then runs callback.
    /// </summary>
    protected IEnumerator doDelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    /// <summary>
    /// Runs onStart now, waits dTime seconds, then runs onDone.
    /// </summary>
    protected IEnumerator doDelayAction(float dTime, Action onStart, Action onDone)
    {
        onStart();
        yield return new WaitForSeconds(dTime);
        onDone();
    }
}
