/*
 * Runs the furniture and clothing swap panel as a singleton that Awake assigns. Show and Hide
 * toggle the outer object, choose the bottom button panel for the current room, and hide or
 * restore that room's common UI. A ReplacFurnitureReaction opens the info view through
 * ShowFurnitureInfo; the left and right buttons move current_tag, and ReplaceFurniture refreshes
 * the lock, buy and select controls and previews the entry. ButtonOk and ButtonBuy commit the
 * choice through SelectCurrentTag. Closing without committing re-applies the saved selection.
 */
using UnityEngine;
using System;

/// <summary>
/// 替换家具UI整体控制
/// </summary>
public class UIFurnitureInfo : MonoBehaviour {

	//单例对象
	public static UIFurnitureInfo instance;

    /// <summary>
    /// 外部对象
    /// </summary>
    public GameObject _game_obj;

	//替换家具面板
	public GameObject panelfurniture;

	//替换家具标识
	private ReplacFurnitureReaction replacefurniture;       
	
	//显示不同对象属性对象
	public UILabel label_name;//家具名称
	public GameObject label_current;//选中状态
	public GameObject buttonbuy;//购买
	public GameObject buttonselect;//选择
	public GameObject buttonlock;//解锁
        
    //不同场景中底部按钮面板
    public GameObject[] scenebuttonpanel;

	//显示家具标记
	private int current_tag;

    /// <summary>
    /// ButtonBuy shows this when the entry is unlocked but the coins are short;
    /// ButtonCloseNotEnoughGold hides it.
    /// </summary>
    public GameObject panelgoldnotenough;//金币不足

    /// <summary>
    /// ButtonBuy shows this when the entry is still locked or no reaction is open, whatever the
    /// coin count.
    /// </summary>
    public GameObject panelgoldnotunlock;//解锁金币不足


	/// <summary>
	/// The static Show and Hide reach only the instance that woke last.
	/// </summary>
	void Awake()
	{
		//指定对象
		instance = this;	
	}


    //显示
    public static void Show()
    {
        // Needs Awake to have run on some instance first, or instance is null.
        instance._Show();
    }

    public void _Show()
    {
		if(_game_obj!=null)
        {
            _game_obj.SetActive(true);
        }

        //显示不同场景中按钮
		PlayerStateManager.Room currentRoom = PlayerStateManager.instance.GetCurrentRoom ();

        //场景对应的按钮面板
        int panel_index = 0;
        // Panel index by room: bedroom 0 (1 for the Puppy player type), kitchen 2, living room 3,
        // outdoor 4, dress room 5, bathroom 6. Any other room falls back to 0, so scenebuttonpanel
        // must be ordered to match.
        if (currentRoom == PlayerStateManager.Room.BedRoom)
        {
            if (UIOutDoor.instance.playerSet.CurrentPlayerType == PlayerAniController.PlayerType.Puppy)
            {
                panel_index = 1;
            }
            else
            {
                panel_index = 0;
            }
        }
        else if (currentRoom == PlayerStateManager.Room.Kitchenroom)
        {
            panel_index = 2;
        }
        else if (currentRoom == PlayerStateManager.Room.LivingRoom)
        {
            panel_index = 3;
        }
        else if (currentRoom == PlayerStateManager.Room.OutDoor)
        {
            panel_index = 4;
        }
        else if (currentRoom == PlayerStateManager.Room.DressRoom)
        {
            panel_index = 5;
        }
        else if (currentRoom == PlayerStateManager.Room.BathRoom)
        {
            panel_index = 6;
        }
   
        //隐藏所有按钮
        for (int i = 0; i < scenebuttonpanel.Length; i++)
        {
            // Only the matching panel stays active. Its buttons go back to the unselected sprite
            // so an earlier choice no longer looks selected.
            if (i == panel_index)
            {
                scenebuttonpanel[i].SetActive(true);
                //重置状态
                foreach (UIButton ub in scenebuttonpanel[i].GetComponentsInChildren<UIButton>())
                {
                    ub.normalSprite = "ButtonDown";
                }


				// In the dress room, for a product name containing one particular word, the Eye
				// button is hidden.
				if(panel_index==5 && Application.productName.Contains("Cat"))
				{
					Transform eye_transform=scenebuttonpanel[i].transform.Find("FunitureButton(Eye)");

					if(eye_transform!=null && eye_transform.gameObject.activeSelf)
					{
						eye_transform.gameObject.SetActive(false);
					}
				}
            }
            else
            {
                scenebuttonpanel[i].SetActive(false);
            }
        }


		// Only the outdoor room and the living room have a common UI to hide. _Hide reverses the
		// same two cases.
		if(PlayerStateManager.instance && PlayerStateManager.instance.GetCurrentRoom()==PlayerStateManager.Room.OutDoor)
		{
			//隐藏通用界面
			if(UIOutDoor.instance)
			{
				UIOutDoor.instance.transform.Find("Panel_Common").gameObject.SetActive(false);

			}
		}
        else if (PlayerStateManager.instance && PlayerStateManager.instance.GetCurrentRoom() == PlayerStateManager.Room.LivingRoom)
        {
            if (UILivingRoom.instance)
            {
                UILivingRoom.instance.HideCommon();
            }
        }
		
		
	}

	//隐藏
	public static void Hide()
	{
		instance._Hide ();
	}

	public void _Hide()
	{
		// Closing also runs HideFurnitureInfo, which drops any unconfirmed preview.
		if(_game_obj!=null)
		{
			_game_obj.SetActive(false);
		}
		
		//显示UI界面
		if(PlayerStateManager.instance && PlayerStateManager.instance.GetCurrentRoom()==PlayerStateManager.Room.OutDoor)
		{
			//显示通用界面
			if(UIOutDoor.instance)
			{
				UIOutDoor.instance.transform.Find("Panel_Common").gameObject.SetActive(true);
			}
		}
        else if (PlayerStateManager.instance && PlayerStateManager.instance.GetCurrentRoom() == PlayerStateManager.Room.LivingRoom)
        {
            if (UILivingRoom.instance)
            {
                UILivingRoom.instance.ShowCommon();
            }
        }


		//隐藏家具信息
		HideFurnitureInfo ();
	}


	//返回
	public void Buttonback()
	{
        SoundsManager.Instance.ButtonClick();

		Hide ();

        UIHUD.Show();

        // Any RepeatStateMachine in the scene goes back to Idle.
        RepeatStateMachine repeatstatemachine=FindObjectOfType<RepeatStateMachine>();

        if (repeatstatemachine)
        {
            repeatstatemachine.currentState = RepeatStateMachine.AnimalsStates.Idle;
        }

		//换装倒回场景需要还原目标场景物体
		PlayerStateManager.Room room=PlayerStateManager.instance.GetCurrentRoom();
		// Leaving the dress room reopens the room stored in PlayerPrefsKey.BeforeRoom; any other
		// value falls back to outdoor.
		if(room==PlayerStateManager.Room.DressRoom)
		{
			switch(PlayerPrefsKey.BeforeRoom)
			{
			case PlayerStateManager.Room.OutDoor:
				UIHUD.instance.OpenOutDoorScene();
				break;
			case PlayerStateManager.Room.LivingRoom:
                UIHUD.instance.OpenLivingRoomScene();
				break;
			case PlayerStateManager.Room.Kitchenroom:
                UIHUD.instance.OpenKitchenScene();
				break;
			case PlayerStateManager.Room.BedRoom:
				UIHUD.instance.OpenBedRoomScene();
				break;
			case PlayerStateManager.Room.BathRoom:
				UIHUD.instance.OpenBathScene();
				break;
			default:
				UIHUD.instance.OpenOutDoorScene();
				break;
			}
		}
	}


	//显示组件对象
	public void ShowFurnitureInfo(ReplacFurnitureReaction _replacefurniture)
	{
		if(panelfurniture!=null)
		{
			panelfurniture.SetActive(true);
		}

		//检查是否存在替换类,如果存在,还原状态
		if(replacefurniture)
		{
			// Switching straight from another reaction first re-applies that reaction's saved
			// selection, which undoes its preview.
			replacefurniture.ShowSelecttagObj();
			replacefurniture=null;
		}

		replacefurniture = _replacefurniture;

		// Starts at 0 and ends on the last flagged entry within the browsable range, or stays at 0
		// if none is flagged.
		current_tag = 0;

        //寻找选择标记

        int browse_count = 0;
        // Outdoor reactions browse only the first half, since each option pairs two entries.
        // Example: 10 entries give 5 options, tags 0 to 4.
        if (replacefurniture.is_outdoor)
        {
            browse_count = replacefurniture.furnituredatas.Length / 2;
        }
        else
        {
            browse_count = replacefurniture.furnituredatas.Length;
        }

		for (int i = 0; i < browse_count; i++) 
		{
			if (replacefurniture.furnituredatas[i].furniture_is_slelect) 
			{
				current_tag=i;
			}
		}

		//显示家具
		ReplaceFurniture ();
	}
	//隐藏组件对象
	public void HideFurnitureInfo()
	{
		if(panelfurniture!=null)
		{
			panelfurniture.SetActive(false);
		}
		
		// Re-applying the saved selection undoes arrow previews. ButtonOk and ButtonBuy call
		// SelectCurrentTag before this, so the new choice is what gets re-applied.
		if(replacefurniture)
		{
			//还原选择
			replacefurniture.ShowSelecttagObj();

			replacefurniture=null;
		}

		//buttonbuy隐藏购买按钮
		if (buttonbuy && buttonbuy.activeSelf) {
			buttonbuy.SetActive(false);	
		}

		//buttonselect隐藏选择按钮
		if (buttonselect && buttonselect.activeSelf) {
			buttonselect.SetActive(false);	
		}
	}

	public void ButtonLeft()
	{
        SoundsManager.Instance.ButtonClick();

		// Going below 0 wraps to the last browsable index: 10 / 2 - 1 = 4 for 10 outdoor entries,
		// 9 for 10 indoor entries.
		current_tag--;

        //室外部件特殊
        if (replacefurniture.is_outdoor)
        {
            if (current_tag < 0)
            {
                current_tag = (replacefurniture.furnituredatas.Length / 2) - 1;
            }
        }
		else if (current_tag < 0) 
		{
			current_tag=replacefurniture.furnituredatas.Length-1;
		}

		ReplaceFurniture ();
	}

	public void ButtonRight()
	{
        SoundsManager.Instance.ButtonClick();

		// Going past the last browsable index wraps back to 0, using the same limits as
		// ButtonLeft.
		current_tag++;

        //室外部件特殊
        if (replacefurniture.is_outdoor)
        {
            if (current_tag > (replacefurniture.furnituredatas.Length / 2) - 1)
            {
                current_tag = 0;
            }
        }
        else if (current_tag > replacefurniture.furnituredatas.Length-1) 
		{
			current_tag=0;
		}
		
		ReplaceFurniture ();
	}

	//替换
	private void ReplaceFurniture()
	{
		// An empty list returns here, before any indexing. There are three states below: unlocked
		// and bought, unlocked and not bought, and locked.
		if (replacefurniture.furnituredatas.Length <= 0) {
			return;		
		}

		//取得目前家具状态
		if (replacefurniture.furnituredatas [current_tag].GetFurnitreIsUnlock ()) 
		{

			//buttonlock(隐藏激活标记按钮)
			if (buttonlock) {
				// When unlocked, the lock badge is hidden, and the purchase flag decides between
				// the buy button and the select button.
				buttonlock.SetActive (false);	
			}


			//显示购买或者选择状态

			//是否购买过
			if (replacefurniture.furnituredatas [current_tag].GetFurnitreIsBuy ()) 
			{
				//buttonbuy隐藏购买按钮
				if (buttonbuy && buttonbuy.activeSelf) {
					buttonbuy.SetActive(false);	
				}

				//buttonselect显示选择按钮
				if (buttonselect && !buttonselect.activeSelf) {
					buttonselect.SetActive(true);	
				}

				//显示目前使用均
				if(replacefurniture.furnituredatas[current_tag].GetFurnitreIsSelect())
				{
					// The in-use label appears only for the entry that is both bought and
					// currently selected.
					label_current.SetActive(true);	
				}
				else
				{
					label_current.SetActive(false);	
				}
				
			} 
			else //没有购买
			{
				//buttonbuy显示购买按钮
				if (buttonbuy) {
					buttonbuy.SetActive(true);	

					// Shows the price. SpriteBg appears only when the price is above the current
					// coins: a price of 300 with 200 coins shows it, and 200 with 200 hides it.
					buttonbuy.transform.Find("Label").GetComponent<UILabel>().text=replacefurniture.furnituredatas [current_tag].furniture_price.ToString();

					//金币足够与否显示
                    if (replacefurniture.furnituredatas[current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
                    {
                        buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(false);
                    }
                    else
                    {
                        buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(true);
                    }
				}
				
				//buttonselect隐藏选择按钮
				if (buttonselect) {
					buttonselect.SetActive(false);	
				}
				
				
				label_current.SetActive(false);	
			}

		} 
		else //物品尚未解锁
		{
			//buttonlock(显示激活标记按钮)
			if (buttonlock) {
				buttonlock.SetActive (true);	

				// Locked entries show the unlock level and still show the buy button with its
				// price, but ButtonBuy refuses them and opens the unlock notice.
				buttonlock.transform.Find("LabelNum").GetComponent<UILabel>().text=replacefurniture.furnituredatas [current_tag].furniture_unlocklevel.ToString();
			}

			//buttonbuy显示购买按钮
			if (buttonbuy) {
				buttonbuy.SetActive(true);	

				buttonbuy.transform.Find("Label").GetComponent<UILabel>().text=replacefurniture.furnituredatas [current_tag].furniture_price.ToString();

                //金币足够与否显示
                if (replacefurniture.furnituredatas[current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
                {
                    buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(false);
                }
                else
                {
                    buttonbuy.transform.Find("SpriteBg").gameObject.SetActive(true);
                }
			}
			
			//buttonselect隐藏选择按钮
			if (buttonselect) {
				buttonselect.SetActive(false);	
			}


			label_current.SetActive(false);	
		}

		//落实到家具上
		if (replacefurniture != null) 
		{
			// The preview runs in every state, so locked or unbought entries appear on the model
			// until the panel closes and the saved selection is re-applied.
			replacefurniture.ShowCurrentTagObj(current_tag);		
		}

		//显示家具名称
		if (label_name != null) {
			// The name is read from the entry at current_tag, so it follows the arrows.
			label_name.text=replacefurniture.furnituredatas [current_tag].GetFurnitureName();	
		}
	}

	public void ButtonOk()
	{
        SoundsManager.Instance.ButtonClick();

		if (replacefurniture != null) 
		{
			//解锁才能确定
			if(replacefurniture.furnituredatas[current_tag].GetFurnitreIsUnlock())
			{
				//替换家具
				replacefurniture.SelectCurrentTag(current_tag);
				// Commits only unlocked entries and then closes. For a locked entry the panel
				// stays open. The purchase flag is not checked here, and the select button is only
				// made visible for bought entries.
				HideFurnitureInfo();
			}
		}
	}
    /// <summary>
    /// Locked entries, or a missing reaction, open the unlock notice. Unlocked entries the player
    /// cannot afford open the notice for too few coins.
    /// </summary>
    public void ButtonBuy()
    {
        //解锁才能购买
        if (replacefurniture != null && replacefurniture.furnituredatas[current_tag].GetFurnitreIsUnlock())
        {
            //金币足够
            if (replacefurniture.furnituredatas[current_tag].furniture_price <= PlayerPrefsKey.GetGameCoins())
            {
				//购买音效
				SoundsManager.Instance.BuyFoodClick();

				// The purchase is marked first, then the price is taken off by passing a negative
				// amount to AddGameCoins. The entry is then committed and the panel closed, as in
				// ButtonOk.
				replacefurniture.furnituredatas[current_tag].SetFurntureIsBuy();

                //减去金币
                PlayerPrefsKey.AddGameCoins(-replacefurniture.furnituredatas[current_tag].furniture_price);

                //替换家具
                replacefurniture.SelectCurrentTag(current_tag);
                HideFurnitureInfo();
            }
            else //金币不足
            {
                //失败音效
                SoundsManager.Instance.ButtonClick();

                //金币不足提示
                panelgoldnotenough.SetActive(true);
            }
        }
        else //不可用
        {
            //失败音效
            SoundsManager.Instance.ButtonClick();

            //解锁金币提示
            panelgoldnotunlock.SetActive(true);
        }
    }

    //关闭提示
    public void ButtonCloseNotEnoughGold()
    {
        SoundsManager.Instance.ButtonClick();

        // Each close button hides only its own notice and leaves the info panel open.
        panelgoldnotenough.SetActive(false);
    }

    public void ButtonCloseNotUnlock()
    {
        SoundsManager.Instance.ButtonClick();

        panelgoldnotunlock.SetActive(false);
    }
}
