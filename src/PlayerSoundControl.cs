using UnityEngine;

/// <summary>
/// The pet's own sounds.
/// </summary>
public class PlayerSoundControl : MonoBehaviour
{
    public AudioClip EatAudio;
}
