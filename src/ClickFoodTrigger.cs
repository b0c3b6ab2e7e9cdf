using UnityEngine;

/// <summary>
/// A food on the tray: pressed, the pet looks at it; let go at the open mouth, a hungry pet eats
/// it and a full one refuses; let go elsewhere, it goes back to its slot.
/// </summary>
public class ClickFoodTrigger : MonoBehaviour
{
    public float EatFoodValue;

    void OnMouseDown()
    {
        MouseZoon.instance.MoveBegin(transform);
    }

    void OnMouseUp()
    {
        MouseZoon mouth = MouseZoon.instance;
        if (mouth.CanEatFood && PlayerPrefsKey.GetStateHungerData() < 100)
        {
            // DelayRemoveFood takes it from here.
            gameObject.SendMessage("OnPickUp", mouth.transform);
            return;
        }
        if (mouth.CanEatFood)
        {
            mouth.MoveEndFull();
        }
        else
        {
            mouth.MoveEnd();
        }
        transform.localPosition = Vector3.zero;
    }
}
