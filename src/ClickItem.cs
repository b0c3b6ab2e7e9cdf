/*
 * Plays a click animation and toggles a particle effect with sound when the object is clicked,
 * unless the pointer is over UI. Timers turn the animator off and hide the particles after
 * AniTime. Going off screen cancels the timers and resets everything at once.
 */
using UnityEngine;

public class ClickItem : MonoBehaviour
{
    public Animator ItemAni;
    //同时要弹出的特效
    public GameObject ItemPar;
    public AudioSource AudioSet;
    public float AniTime = 1f;
    //粒子延迟隐藏
    public bool DelayHidePar = true;

    private void OnMouseDown()
    {
        if (PlayerPrefsKey.IsMouseOverUGUI || PlayerPrefsKey.IsMouseOverUI)
        {
            return;
        }
        // Each unnamed CancelInvoke drops both pending timers, so a quick second click restarts
        // them from zero.
        if (IsInvoking("HideAni"))
        {
            CancelInvoke();
        }
        if (IsInvoking("HideParticle"))
        {
            CancelInvoke();
        }
        if (ItemAni != null)
        {
            ItemAni.enabled = true;
            ItemAni.SetTrigger("Click");
            Invoke("HideAni", AniTime);
        }
        if (ItemPar != null)
        {
            if (AudioSet)
            {
                AudioSet.Play();
            }
            // A click while the particles are already shown hides them instead, making the
            // particles a toggle.
            if (!ItemPar.activeSelf)
            {
                ItemPar.SetActive(true);
                if (DelayHidePar)
                {
                    Invoke("HideParticle", AniTime);//延时隐藏
                }
            }
            else
            {
                ItemPar.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Disabling the animator after AniTime seconds holds it on its current pose until the next
    /// click enables it.
    /// </summary>
    void HideAni()
    {
        ItemAni.enabled = false;
    }

    void HideParticle()
    {
        if (AudioSet)
        {
            AudioSet.Stop();
        }
        ItemPar.SetActive(false);
    }

    /// <summary>
    /// Leaving the view ends the effect right away instead of waiting for the timers.
    /// </summary>
    private void OnBecameInvisible()
    {
        CancelInvoke();
        if (ItemAni != null)
        {
            ItemAni.enabled = false;
        }
        if (ItemPar != null)
        {
            if (AudioSet)
            {
                AudioSet.Stop();
            }
            ItemPar.SetActive(false);
        }
    }
}
