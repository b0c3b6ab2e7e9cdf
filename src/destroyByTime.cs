using UnityEngine;

/// <summary>
/// Destroys its object DeatroyTime seconds after it starts.
/// </summary>
public class destroyByTime : MonoBehaviour
{
    public float DeatroyTime = 3f;

    void Start()
    {
        Destroy(gameObject, DeatroyTime);
    }
}
