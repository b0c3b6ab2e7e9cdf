/*
 * Switches the HUD between room roots: each Open…Scene method records the room in
 * PlayerStateManager, then keeps active only the RoomRoots entry whose index equals that room's
 * enum value. The static instance from Awake lets Show reach the _game_obj panel without a
 * reference; _Show and _Hide skip an unset panel.
 */
using UnityEngine;

/// <summary>
/// The HUD: opens the rooms. RoomRoots follows the order of PlayerStateManager.Room.
/// </summary>
public class UIHUD : MonoBehaviour
{
    public static UIHUD instance;

    public GameObject _game_obj;

    public GameObject[] RoomRoots;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        // Works only after Awake has set instance.
        instance._Show();
    }

    public void _Show()
    {
        if (_game_obj != null)
        {
            _game_obj.SetActive(true);
        }
    }

    public void _Hide()
    {
        if (_game_obj != null)
        {
            _game_obj.SetActive(false);
        }
    }

    public void OpenOutDoorScene()
    {
        OpenRoom(PlayerStateManager.Room.OutDoor);
    }

    public void OpenLivingRoomScene()
    {
        OpenRoom(PlayerStateManager.Room.LivingRoom);
    }

    public void OpenKitchenScene()
    {
        OpenRoom(PlayerStateManager.Room.Kitchenroom);
    }

    public void OpenBedRoomScene()
    {
        OpenRoom(PlayerStateManager.Room.BedRoom);
    }

    public void OpenBathScene()
    {
        OpenRoom(PlayerStateManager.Room.BathRoom);
    }

    /// <summary>
    /// Saves the room being left, which UIFurnitureInfo.Buttonback opens again.
    /// </summary>
    public void OpenDressRoomScene()
    {
        // Read before OpenRoom, which overwrites the current room with DressRoom.
        PlayerPrefsKey.BeforeRoom = PlayerStateManager.instance.GetCurrentRoom();
        OpenRoom(PlayerStateManager.Room.DressRoom);
    }

    void OpenRoom(PlayerStateManager.Room room)
    {
        PlayerStateManager.instance.SetCurrentRoom(room);
        for (int i = 0; i < RoomRoots.Length; i++)
        {
            // Room BathRoom is 5, so only RoomRoots[5] stays on and indices 0 to 4 turn off.
            RoomRoots[i].SetActive(i == (int)room);
        }
    }
}
