using UnityEngine;

/// <summary>
/// A button that other scripts hide and show.
/// </summary>
public class CanShowButton : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
