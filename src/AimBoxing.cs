using UnityEngine;

/// <summary>
/// The target the pet aims at: it follows TargetPos, and once IsBack it returns to DefaultPos and
/// switches itself off.
/// </summary>
public class AimBoxing : MonoBehaviour
{
    public Vector3 DefaultPos;
    public bool IsBack;
    public Transform TargetPos;

    void Update()
    {
        if (IsBack)
        {
            transform.position = DefaultPos;
            enabled = false;
        }
        else if (TargetPos != null)
        {
            transform.position = TargetPos.position;
        }
    }
}
