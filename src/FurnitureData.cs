using UnityEngine;

/// <summary>
/// One choice of a furniture or dress category. Its bought and selected state is saved under its
/// room, type and name; the inspector's selection stands until a choice is saved.
/// </summary>
public class FurnitureData : ScriptableObject
{
    public string furniture_name;
    public int furniture_price;
    public int furniture_unlocklevel;
    public bool furniture_is_slelect;
    public bool furniture_is_mark;

    private string category_key;
    private string furniture_key;

    public void Init(PlayerStateManager.Room room, ReplacFurnitureReaction.FurnitureType type)
    {
        category_key = room + "_" + type;
        furniture_key = category_key + "_" + furniture_name;
        if (PlayerPrefs.HasKey(furniture_key + "_Select"))
        {
            furniture_is_slelect = PlayerPrefs.GetInt(furniture_key + "_Select") == 1;
        }
    }

    public bool GetFurnitreIsUnlock()
    {
        return PlayerPrefsKey.GetGameCurrentLevelData() >= furniture_unlocklevel;
    }

    public bool GetFurnitreIsBuy()
    {
        return furniture_price == 0 || PlayerPrefs.GetInt(furniture_key + "_Buy", 0) == 1;
    }

    public void SetFurntureIsBuy()
    {
        PlayerPrefs.SetInt(furniture_key + "_Buy", 1);
    }

    public bool GetFurnitreIsSelect()
    {
        return furniture_is_slelect;
    }

    public void SetFurnitreIsSelect(bool is_select)
    {
        furniture_is_slelect = is_select;
        PlayerPrefs.SetInt(furniture_key + "_Select", is_select ? 1 : 0);
    }

    /// <summary>
    /// Saves the resource path of the category's chosen item.
    /// </summary>
    public void SetFurnitreState(string path)
    {
        PlayerPrefs.SetString(category_key, path);
    }

    public string GetFurnitureName()
    {
        return furniture_name;
    }
}
