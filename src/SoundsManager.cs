/*
 * Plays UI clips through one shared AudioSource, reached via the static Instance set in Awake;
 * each call swaps the clip and restarts playback, cutting off the previous sound.
 */
using UnityEngine;

/// <summary>
/// Plays the UI sounds.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance;

    public AudioSource AudioSet;
    public AudioClip ButtonClickClip;
    public AudioClip BuyFoodClip;

    void Awake()
    {
        Instance = this;
    }

    public void ButtonClick()
    {
        PlayClip(ButtonClickClip);
    }

    public void BuyFoodClick()
    {
        PlayClip(BuyFoodClip);
    }

    void PlayClip(AudioClip clip)
    {
        AudioSet.clip = clip;
        AudioSet.Play();
    }
}
