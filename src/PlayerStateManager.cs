using UnityEngine;

/// <summary>
/// The pet's state values, each kept from 0 to 100 and saved; hunger is kept by PlayerPrefsKey.
/// Also holds the room UIHUD last opened.
/// </summary>
public class PlayerStateManager : MonoBehaviour
{
    public static PlayerStateManager instance;

    public enum Room
    {
        OutDoor,
        LivingRoom,
        BedRoom,
        Kitchenroom,
        DressRoom,
        BathRoom
    }

    // Each value a new game starts with.
    public const float StartValue = 50f;

    private Room currentRoom = Room.OutDoor;

    public float PlayerValueClean
    {
        get { return PlayerPrefs.GetFloat("StateClean", StartValue); }
    }

    void Awake()
    {
        instance = this;
    }

    public Room GetCurrentRoom()
    {
        return currentRoom;
    }

    public void SetCurrentRoom(Room room)
    {
        currentRoom = room;
    }

    public void ChangeValueHunger(float value, bool isAdd)
    {
        PlayerPrefsKey.SetStateHungerData(Change(PlayerPrefsKey.GetStateHungerData(), value, isAdd));
    }

    public void ChangeValueClean(float value, bool isAdd)
    {
        Save("StateClean", value, isAdd);
    }

    public void ChangeValueHappy(float value, bool isAdd)
    {
        Save("StateHappy", value, isAdd);
    }

    public void ChangeValueIntelligence(float value, bool isAdd)
    {
        Save("StateIntelligence", value, isAdd);
    }

    public void ChangeValueSleep(float value, bool isAdd)
    {
        Save("StateSleep", value, isAdd);
    }

    void Save(string key, float value, bool isAdd)
    {
        PlayerPrefs.SetFloat(key, Change(PlayerPrefs.GetFloat(key, StartValue), value, isAdd));
    }

    /// <summary>
    /// Adds value, or sets it when isAdd is false, and keeps the result from 0 to 100.
    /// </summary>
    float Change(float current, float value, bool isAdd)
    {
        return Mathf.Max(0f, Mathf.Min(100f, isAdd ? current + value : value));
    }
}
