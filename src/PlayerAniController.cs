using System;
using UnityEngine;

/// <summary>
/// The pet's controller: its species, its audio, and the events its taps and animation events
/// raise for the other scripts.
/// </summary>
public class PlayerAniController : MonoBehaviour
{
    public enum PlayerType
    {
        Cat,
        Bird,
        Sheep,
        Unicorn,
        Puppy,
        Dog,
        Tiger,
        Monkey,
        Dinosaur,
        Rabbit,
        Chick,
        Mouse,
        Snake,
        Parrot,
        Calf,
        Basset,
        Pig,
        HuskyDog,
        PuppyAndChick
    }

    public PlayerType CurrentPlayerType;
    public RepeatStateMachine repeatSet;
    public AudioSource AudioSet;
    public bool IsDrag;

    public event EventHandler<int> MoveComplete;
    public event EventHandler<int> TouchCall;
    public event EventHandler<int> ListenCall;
    public event EventHandler<int> MoveCall;

    void Awake()
    {
        CurrentPlayerType = PlayerPrefsKey.GetPlayerType();
    }

    void OnMouseDown()
    {
        TouchCall?.Invoke(this, 0);
    }

    // Animation events
    public void MoveCompleteCallBack(int value)
    {
        MoveComplete?.Invoke(this, value);
    }

    public void ListenCallBack(int value)
    {
        ListenCall?.Invoke(this, value);
    }

    public void MoveCallBack(int value)
    {
        MoveCall?.Invoke(this, value);
    }

    /// <summary>
    /// Without interrupt a clip still playing is left to finish.
    /// </summary>
    public void PlayAudio(AudioClip clip, bool loop, bool interrupt)
    {
        if (!interrupt && AudioSet.isPlaying)
        {
            return;
        }
        AudioSet.clip = clip;
        AudioSet.loop = loop;
        AudioSet.Play();
    }

    /// <summary>
    /// The pet is taken hold of.
    /// </summary>
    public void IkCall()
    {
        TouchCall?.Invoke(this, 0);
    }

    public void SetDragState(bool state)
    {
        IsDrag = state;
    }
}
