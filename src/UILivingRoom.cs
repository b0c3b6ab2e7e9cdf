using UnityEngine;

/// <summary>
/// The living-room UI; its child "Panel_Common" holds the shared buttons.
/// </summary>
public class UILivingRoom : MonoBehaviour
{
    public static UILivingRoom instance;

    void Awake()
    {
        instance = this;
    }

    public void HideCommon()
    {
        transform.Find("Panel_Common").gameObject.SetActive(false);
    }

    public void ShowCommon()
    {
        transform.Find("Panel_Common").gameObject.SetActive(true);
    }
}
