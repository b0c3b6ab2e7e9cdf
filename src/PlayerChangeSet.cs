using UnityEngine;

/// <summary>
/// Dresses the dog: its skin material goes on the first slot of DogRender.
/// </summary>
public class PlayerChangeSet : MonoBehaviour
{
    public SkinnedMeshRenderer DogRender;

    /// <summary>
    /// A marked dress is only tried on; an unmarked one is saved as the dog's dress.
    /// </summary>
    public void ChangePlayerDogDresss(string name, string material, bool mark)
    {
        Material[] materials = DogRender.materials;
        materials[0] = Resources.Load(material, typeof(Material)) as Material;
        DogRender.materials = materials;
        if (!mark)
        {
            PlayerPrefs.SetString("DogDress", name);
        }
    }
}
