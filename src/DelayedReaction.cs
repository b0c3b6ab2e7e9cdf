using System.Collections;
using UnityEngine;

/// <summary>
/// A reaction that runs delay seconds after React, on the given behaviour's coroutine.
/// </summary>
public abstract class DelayedReaction : Reaction
{
    public float delay;

    protected WaitForSeconds wait;

    public new void Init()
    {
        wait = new WaitForSeconds(delay);
        SpecificInit();
    }

    public new void React(MonoBehaviour monoBehaviour)
    {
        monoBehaviour.StartCoroutine(ReactCoroutine());
    }

    protected IEnumerator ReactCoroutine()
    {
        yield return wait;
        ImmediateReaction();
    }
}
