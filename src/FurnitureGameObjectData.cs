/// <summary>
/// A choice placed as a prefab, loaded from Resources by furniture_gameobj.
/// </summary>
public class FurnitureGameObjectData : FurnitureData
{
    public string furniture_gameobj;
}
