/// <summary>
/// A choice applied as a material, loaded from Resources by furniture_material.
/// </summary>
public class FurnitureMetialData : FurnitureData
{
    public string furniture_material;
}
