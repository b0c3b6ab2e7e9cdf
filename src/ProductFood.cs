using DG.Tweening;
using UnityEngine;

/// <summary>
/// A slot of the food tray: places a food from "Food/" + name in itself.
/// </summary>
public class ProductFood : MonoBehaviour
{
    public float SlideDistance = 1f;
    public float SlideTime = 0.3f;

    /// <summary>
    /// moveTag 1 slides the food in from the left, 2 from the right; 3 lets it appear in place.
    /// </summary>
    public void ProductFoodNow(string name, float value, int moveTag)
    {
        GameObject food = Instantiate(Resources.Load("Food/" + name), transform) as GameObject;
        // MouseZoon reads the food's name when it is eaten.
        food.name = name;
        food.GetComponent<ClickFoodTrigger>().EatFoodValue = value;
        food.GetComponent<DelayRemoveFood>().move_target = MouseZoon.instance.transform;
        if (moveTag == 1 || moveTag == 2)
        {
            food.transform.localPosition = new Vector3(moveTag == 1 ? -SlideDistance : SlideDistance, 0f, 0f);
            food.transform.DOLocalMove(Vector3.zero, SlideTime);
        }
        else
        {
            food.transform.localPosition = Vector3.zero;
        }
    }
}
