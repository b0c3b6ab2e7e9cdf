/*
 * Makes the sibling furniture buttons act like radio buttons. Start gives every button under the
 * same parent the unselected sprite and stops its Animator. ButtonClick plays a click sound, runs
 * the linked reactions, then marks only the clicked button as selected and starts its animation.
 */
using UnityEngine;

/// <summary>
/// 更换家具按钮
/// </summary>
[ExecuteInEditMode]
public class UIFurnitureButton : MonoBehaviour {

	public ReactionCollection replacefurniture;

    UIFurnitureButton[] uifurniturebutton;

    void Start()
    {
        // Includes this button itself, because the search starts from the parent. ButtonClick
        // reuses this list.
        uifurniturebutton = transform.parent.GetComponentsInChildren<UIFurnitureButton>();

        foreach (UIFurnitureButton ufb in uifurniturebutton)
        {
            ufb.GetComponent<UIButton>().normalSprite= "ButtonDown";
            //停止播放动画
            Animator ani=ufb.GetComponent<Animator>();
            if(ani!=null)
            {
                ani.enabled=false;
            }
        }
    }

	public void ButtonClick()
	{
        SoundsManager.Instance.ButtonClick();

		// A button with no linked collection still plays the click sound and updates the
		// selection.
		if (replacefurniture) 
		{
			replacefurniture.React ();
		}

        //跳动按钮选中
        foreach (UIFurnitureButton ufb in uifurniturebutton)
        {
            // Every button is reset on each click, so exactly the clicked one ends up with the
            // selected sprite and a running Animator.
            if (ufb == this)
            {
                ufb.GetComponent<UIButton>().normalSprite= "ButtonDownSelect";
                //监视播放动画
                Animator ani = ufb.GetComponent<Animator>();
                if (ani != null)
                {
                    ani.enabled = true;
                }
            }
            else
            {
                ufb.GetComponent<UIButton>().normalSprite = "ButtonDown"; 
                //监视播放动画
                Animator ani = ufb.GetComponent<Animator>();
                if (ani != null)
                {
                    ani.enabled = false;
                }
            }
        }
	}
	
}
