/*
 * Lets the player switch one furniture or clothing slot between several options. SpecificInit
 * finds the UIFurnitureInfo panel, initialises every FurnitureData with this room and slot type,
 * then re-applies the entries flagged as selected. Reacting opens that panel for this reaction.
 * The panel calls ShowCurrentTagObj to preview an entry and SelectCurrentTag to commit one.
 * Material entries swap renderer materials on the objects in replacefurnitureparent, while
 * GameObject entries clear the children of the first object and create a prefab loaded from
 * Resources under it.
 */
using UnityEngine;
using System;

/// <summary>
/// 替换家具
/// </summary>
public class ReplacFurnitureReaction : Reaction {

    private UIFurnitureInfo uifurnitureinfo;
	public PlayerStateManager.Room room=PlayerStateManager.Room.OutDoor;
    /// <summary>
    /// Objects that receive the change. Material entries use every element indoors and elements 0
    /// and 1 outdoors; prefab entries only use element 0 as the mount point.
    /// </summary>
    public GameObject[] replacefurnitureparent;
    public FurnitureType currentFurnitureType;

    /// <summary>
    /// The index into this array is the tag that UIFurnitureInfo passes to ShowCurrentTagObj and
    /// SelectCurrentTag.
    /// </summary>
    [HideInInspector]
    public  FurnitureData[] furnituredatas = new FurnitureData[0];

    /// <summary>
    /// When true, entry i drives replacefurnitureparent[0] and entry i+5 drives
    /// replacefurnitureparent[1]. The panel only browses the first half of the array.
    /// </summary>
    public bool is_outdoor;

	#region 服装对象
	/// <summary>
	/// Suffixes added to the prefab path of Hat and Glasses entries when not empty, so that a
	/// variant prefab is loaded instead.
	/// </summary>
	public string AddHat = string.Empty;
	public string AddGlasses = string.Empty;
	#endregion

    public enum FurnitureType
    {
        Bed,//床
		Bedding,//床上套装
        Carpet,//地毯
        Decoration,//装饰品
        Floor,//地板
        IceBox,//冰箱
        Light,//灯
        Painting,//画
        Sofa,//沙发
        Table,//桌子
        Television,//电视
        Wallpaper,//墙
        Window,//窗户
        DayNight,//日夜转换

		Hat,//服装帽子
		Eye,//服装眼睛
		Glasses,//服装眼镜
		Skin//服装皮肤
    }

    //初始化
    protected override void SpecificInit()
    {
        if (currentFurnitureType == FurnitureType.Hat && replacefurnitureparent[0] == null)
        {
        }

        uifurnitureinfo = FindObjectOfType<UIFurnitureInfo>();
        // Each entry gets its room and slot type before ShowSelecttagObj reads its selected flag.
        for (int i = 0; i < furnituredatas.Length; i++)
        {
            furnituredatas[i].Init(room, currentFurnitureType);
        }
        // Puts the saved choice back on the scene objects at start.
        ShowSelecttagObj();
    }

    //立即反应
    protected override void ImmediateReaction()
    {
        //如果存在家具UI,显示家具UI
        if (uifurnitureinfo != null)
        {
            // With no UIFurnitureInfo in the scene, reacting does nothing.
            uifurnitureinfo.ShowFurnitureInfo(this);
        }
    }

    /// <summary>
    /// 显示目前使用的对象
    /// </summary>
    public void ShowSelecttagObj()
    {
        // Applies each flagged entry in turn, so if several are flagged the last one ends up
        // shown. UIFurnitureInfo also calls this to undo an unconfirmed preview.
        for (int i=0;i< furnituredatas.Length;i++)
        {
            if (furnituredatas[i].furniture_is_slelect)
            {
                ShowCurrentTagObj(i);
            }
        }
    }

    /// <summary>
    /// 显示目前使用对象
    /// </summary>
    public void ShowCurrentTagObj(int _current_tag)
	{
        //室外家具部件
		if (is_outdoor)
		{
			// Outdoor example: tag 2 sets parent 0 from entry 2 and parent 1 from entry 7. A half
			// whose entry is not material data keeps its current material.
			FurnitureMetialData firstHalfData = furnituredatas [_current_tag] as FurnitureMetialData;

			if (firstHalfData != null)
            {
				replacefurnitureparent [0].GetComponent<MeshRenderer> ().material = Resources.Load (firstHalfData.furniture_material, typeof(Material)) as Material;
			}

			FurnitureMetialData secondHalfData = furnituredatas [_current_tag+5] as FurnitureMetialData;

			if (secondHalfData != null)
			{
				replacefurnitureparent [1].GetComponent<MeshRenderer> ().material = Resources.Load (secondHalfData.furniture_material, typeof(Material)) as Material;
			}
            //圣诞室外灯光
            if (_current_tag == 4)
            {
                // Tag 4 turns the ChristmasSet under the OutDoor object on, and any other tag
                // turns it off. Both paths need an object named OutDoor with a
                // CameraOutDoor/ChristmasSet child.
                GameObject outdoor = GameObject.Find("OutDoor");
                ChristmasSet christmasSet = outdoor.transform.Find("CameraOutDoor/ChristmasSet").GetComponent<ChristmasSet>();

                if (christmasSet != null)
                {
                    christmasSet.ChangeState(true);
                }
            }
            else
            {
                GameObject outdoor = GameObject.Find("OutDoor");
                ChristmasSet christmasSet = outdoor.transform.Find("CameraOutDoor/ChristmasSet").GetComponent<ChristmasSet>();

                if (christmasSet != null)
                {
                    christmasSet.ChangeState(false);
                }
            }
		}
		else //室内家具部件
		{
			FurnitureMetialData materialData = furnituredatas [_current_tag] as FurnitureMetialData;

			if (materialData != null)
            {
                foreach (GameObject g in replacefurnitureparent)
                {
					// In the dress room, only the Skin and Eye slots act here, and other material
					// types change nothing. In any other room, each target's MeshRenderer gets the
					// loaded material.
					if(room==PlayerStateManager.Room.DressRoom)
					{
						//皮肤
						if (currentFurnitureType == FurnitureType.Skin)
						{
							// For one specific product name, the skin goes through PlayerChangeSet
							// instead of a renderer. The call repeats once per element of
							// replacefurnitureparent.
							if(Application.productName.CompareTo("Talking Dog")==0)
							{
								//狗的皮肤需要特殊处理
								PlayerChangeSet pcs=FindObjectOfType<PlayerChangeSet>();
								if(pcs!=null)
								{
									//为狗添加服装并记录进度
									if(materialData.furniture_unlocklevel<=PlayerPrefsKey.GetGameCurrentLevelData())
									{
										// Once the current level reaches the unlock level, the
										// entry's mark flag is cleared before it is passed on.
										// This changes the entry itself.
										materialData.furniture_is_mark=false;
									}
									pcs.ChangePlayerDogDresss(materialData.furniture_name,materialData.furniture_material,materialData.furniture_is_mark);
								}
							}
							else
							{
								// Only material slot 0 is replaced. The array is copied out and
								// assigned back because Renderer.materials returns a copy.
								SkinnedMeshRenderer skinnedmeshrenderer = g.GetComponent<SkinnedMeshRenderer>();
								
								Material[] materials = skinnedmeshrenderer.materials;
								materials[0] = Resources.Load(materialData.furniture_material, typeof(Material)) as Material;
								skinnedmeshrenderer.materials = materials;
							}
						}
						//眼睛
						else if (currentFurnitureType == FurnitureType.Eye)
						{
							// Eye always targets replacefurnitureparent[0], and [1] for plain
							// meshes, whatever g is, so the same change repeats once per target.
							SkinnedMeshRenderer skinnedmeshrenderer = replacefurnitureparent[0].GetComponent<SkinnedMeshRenderer>();

							//如果皮肤对象不存在
							if(skinnedmeshrenderer==null)
							{
								MeshRenderer meshrenderer=replacefurnitureparent[0].GetComponent<MeshRenderer>();
								
								Material eyeMaterial = Resources.Load(materialData.furniture_material, typeof(Material)) as Material;
								meshrenderer.material = eyeMaterial;

								if(replacefurnitureparent.Length>1)
								{
									MeshRenderer another_meshrenderer=replacefurnitureparent[1].GetComponent<MeshRenderer>();
									another_meshrenderer.material=eyeMaterial;
								}
							}
							else
							{
								// A mesh with more than one material takes the eye in slot 1; one
								// with a single material takes it in slot 0.
								Material[] materials = skinnedmeshrenderer.materials;

								//如果材料大于1
								if(materials.Length>1)
								{
									materials[1] = Resources.Load(materialData.furniture_material, typeof(Material)) as Material;
									skinnedmeshrenderer.materials = materials;	
								}
								else //否则
								{
									materials[0] = Resources.Load(materialData.furniture_material, typeof(Material)) as Material;
									skinnedmeshrenderer.materials = materials;	
								}
							}
						}
					}
					else
						g.GetComponent<MeshRenderer> ().material = Resources.Load (materialData.furniture_material, typeof(Material)) as Material;
                }
			}
			
			FurnitureGameObjectData gameObjectData = furnituredatas [_current_tag] as FurnitureGameObjectData;

			if (gameObjectData != null)
            {
                //清除目前所有对象
				Transform[] tarr =replacefurnitureparent [0].GetComponentsInChildren <Transform>();
				// Index 0 of tarr is the parent itself, so only later elements are destroyed.
				// Destroy takes effect at the end of the frame, and the new prefab is not in tarr,
				// so it survives.
				int j = 0;
				foreach (Transform t in tarr) {
					//unity3d 2017 会把父对象也会带出
					if (j >= 1) {
						Destroy (t.gameObject);	
					}

					j++;
				}

                GameObject tmpgameobj = null;

				// Hat or Glasses with a non-empty suffix load the entry's path plus that suffix.
				// Every other case loads the entry's path alone.
				if (currentFurnitureType == FurnitureType.Hat && !string.IsNullOrEmpty (AddHat)) {
					tmpgameobj=Instantiate(Resources.Load(gameObjectData.furniture_gameobj+AddHat,typeof(GameObject))) as GameObject;
				} else if (currentFurnitureType == FurnitureType.Glasses && !string.IsNullOrEmpty (AddGlasses)) {
					tmpgameobj=Instantiate(Resources.Load(gameObjectData.furniture_gameobj+AddGlasses,typeof(GameObject))) as GameObject;
				} else {
					//实例化自身对象
					tmpgameobj=Instantiate(Resources.Load(gameObjectData.furniture_gameobj,typeof(GameObject))) as GameObject;
				}
			
				// Activated explicitly so that a prefab saved inactive still appears.
				tmpgameobj.SetActive(true);

				//可以有不同的挂在点 挂在父节点下
                tmpgameobj.transform.parent = replacefurnitureparent[0].transform;  //挂在父节点下

                // Dress-room items snap to the mount point at unit scale with no rotation.
                // Elsewhere, setting the parent keeps the prefab's world placement.
                if(room==PlayerStateManager.Room.DressRoom)
                {
                    //重置位置状态
                    tmpgameobj.transform.localPosition=Vector3.zero;
                    tmpgameobj.transform.localScale=Vector3.one;
                    tmpgameobj.transform.localRotation=Quaternion.Euler(Vector3.zero);
                }
			}
		}
	}

	//选择当前物体
	public void SelectCurrentTag(int _current_tag)
	{
        // Flags only entry _current_tag as selected and clears the flag on all the others. The
        // chosen entry also records its prefab path or material path through SetFurnitreState. A
        // tag out of range simply clears every flag.
        for (int i = 0; i < furnituredatas.Length; i++)
        {
            if (i  == _current_tag)
            {
                FurnitureGameObjectData gameObjectData = furnituredatas[i] as FurnitureGameObjectData;

                if (gameObjectData != null)
                {
                    furnituredatas[i].SetFurnitreState(gameObjectData.furniture_gameobj);
                }
                else
                {
                    FurnitureMetialData materialData = furnituredatas[i] as FurnitureMetialData;

                    if (materialData != null)
                    {
                        furnituredatas[i].SetFurnitreState(materialData.furniture_material);
                    }
                }

                //目前处于选中状态
                furnituredatas[i].SetFurnitreIsSelect(true);
            }
            else
            {
                //未选中
                furnituredatas[i].SetFurnitreIsSelect(false);
            }
        }


	}

    //大类
	public string GetFurntureTypeName()
	{
		// Turns the slot type into a key string. Clothing slots get a Dress_ prefix, and Glasses
		// maps to Dress_Glass with no final s.
		string name = string.Empty;

		switch (currentFurnitureType)
		{
		case FurnitureType.Bed:
			name = "Bed";
			break;
		case FurnitureType.Bedding:
			name = "Bedding";
			break;
		case FurnitureType.Carpet:
			name = "Carpet";
			break;
		case FurnitureType.Decoration:
			name = "Decoration";
			break;
		case FurnitureType.Floor:
			name = "Floor";
			break;
		case FurnitureType.IceBox:
			name = "IceBox";
			break;
		case FurnitureType.Light:
			name = "Light";
			break;
		case FurnitureType.Painting:
			name = "Painting";
			break;
		case FurnitureType.Sofa:
			name = "Sofa";
			break;
		case FurnitureType.Table:
			name = "Table";
			break;
		case FurnitureType.Television:
			name = "Television";
			break;
		case FurnitureType.Wallpaper:
			name = "Wallpaper";
			break;
		case FurnitureType.Window:
			name = "Window";
			break;
		case FurnitureType.DayNight:
			name = "DayNight";
			break;

		case FurnitureType.Hat:
			name = "Dress_Hat";
			break;
		case FurnitureType.Eye:
			name = "Dress_Eye";
			break;
		case FurnitureType.Glasses:
			name = "Dress_Glass";
			break;
		case FurnitureType.Skin:
			name = "Dress_Skin";
			break;
		}

		return name;
	}

    //场景名称
	public string GetFurntureSceneName()
	{
		// Turns the room into a scene key; OutDoor becomes OutDoorRoom. Any room not listed gives
		// an empty string.
		string name=string.Empty;

        switch (room)
        {
            case PlayerStateManager.Room.OutDoor:
                name = "OutDoorRoom";
                break;
            case PlayerStateManager.Room.LivingRoom:
                name = "LivingRoom";
                break;

            case PlayerStateManager.Room.BedRoom:
                name = "BedRoom";
                break;
            case PlayerStateManager.Room.Kitchenroom:
                name = "KitchenRoom";
                break;
            case PlayerStateManager.Room.DressRoom:
                name = "DressRoom";
                break;
            case PlayerStateManager.Room.BathRoom:
                name = "BathRoom";
                break;
        }

		return name;
	}
}
