using UnityEngine;

/// <summary>
/// The outdoor UI; its child "Panel_Common" holds the shared buttons.
/// </summary>
public class UIOutDoor : MonoBehaviour
{
    public static UIOutDoor instance;

    public PlayerAniController playerSet;

    void Awake()
    {
        instance = this;
    }
}
