using UnityEngine;

/// <summary>
/// One reaction of a ReactionCollection: Init prepares it once, React runs it.
/// </summary>
public abstract class Reaction : ScriptableObject
{
    public void Init()
    {
        SpecificInit();
    }

    protected virtual void SpecificInit()
    {
    }

    public void React(MonoBehaviour monoBehaviour)
    {
        ImmediateReaction();
    }

    protected abstract void ImmediateReaction();
}
