using UnityEngine;

/// <summary>
/// The pet's routine state, set by the scripts that pause or resume it.
/// </summary>
public class RepeatStateMachine : MonoBehaviour
{
    public enum AnimalsStates
    {
        Idle,
        PlayAction,
        Stop
    }

    public AnimalsStates currentState = AnimalsStates.Idle;
}
