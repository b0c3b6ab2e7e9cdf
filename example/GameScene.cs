/*
 * Builds the game's scene in code. Build clears EngineHost and the path cache, loads "GameScene",
 * then creates objects by slash path through Node, adds components and fills in their fields. Node
 * makes every root inactive, so all fields are set before any script wakes. At the end the roots
 * are switched on, except the room roots after the first, and one frame runs. Category makes a
 * furniture or dress category: its data assets, the resources they name, its ReactionCollection
 * and its buttons in the panels. Prefab and Painted register new empty objects and named
 * materials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using CrazyMinnow.SALSA;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Room = PlayerStateManager.Room;
using FurnitureType = ReplacFurnitureReaction.FurnitureType;

/// <summary>
/// The game's scene, built in code as Unity would load it: the rooms, the pet, the UI and the
/// scripts of src/ wired under the names they look up, with blank placeholders for the resources
/// they load. Each root is built inactive, so every field is set before the scripts wake.
/// </summary>
public static class GameScene
{
    public const string Ui = "UIRoot/FurnitureUI";
    public const string Window = Ui + "/Window";
    /// <summary>
    /// The order matters: RoomPanels and Category index into this array, and info.scenebuttonpanel
    /// is filled in the same order.
    /// </summary>
    static readonly string[] Panels = { "PanelBedRoom", "PanelBedRoomPuppy", "PanelKitchen", "PanelLivingRoom", "PanelOutDoor", "PanelDressRoom", "PanelBath" };
    static readonly string[] Foods = { "Apple", "Bone", "Milk", "SyrupRecoverAll", "SyrupEnergy", "SyrupHungry" };
    /// <summary>
    /// Effect_0 to Effect_2 are registered below. With no Effect_3 resource,
    /// PlayerPrefsKey.FireWorkIndex reads 3 back as 0.
    /// </summary>
    const int FireWorks = 3;

    // The panel UIFurnitureInfo._Show picks for each room, in the order of PlayerStateManager.Room.
    static readonly int[] RoomPanels = { 4, 3, 0, 2, 5, 6 };

    /// <summary>
    /// Maps each full path to its object so that repeated paths return the same object. The final
    /// activation loop also finds the roots through it. Cleared on every Build.
    /// </summary>
    static readonly Dictionary<string, GameObject> nodes = new Dictionary<string, GameObject>();

    public static void Build()
    {
        // Build runs again on "restart", so engine state and the cache are cleared before anything
        // is made.
        EngineHost.Clear();
        nodes.Clear();
        SceneManager.LoadScene("GameScene");
        // The species is read once here; it decides below whether the kitchen pet gets a second
        // head.
        PlayerAniController.PlayerType species = PlayerPrefsKey.GetPlayerType();

        Add<MobileAdsManager>("GameManager");
        Add<PlayerStateManager>("GameManager");

        UIHUD hud = Add<UIHUD>("UIRoot");
        hud._game_obj = Node("UIRoot/HUD");
        // OutDoor must stay first, because the activation loop leaves only index 0 of this array
        // active.
        hud.RoomRoots = new[] { "OutDoor", "LivingRoom", "BedRoom", "KitchenRoom", "DressRoom", "BathRoom" }.Select(Node).ToArray();
        SoundsManager sounds = Add<SoundsManager>("UIRoot");
        sounds.AudioSet = Add<AudioSource>("UIRoot");
        sounds.ButtonClickClip = Clip("ButtonClick");
        sounds.BuyFoodClip = Clip("BuyFood");
        Add<FadeIn>("UIRoot/FadeIn");

        UIFurnitureInfo info = Add<UIFurnitureInfo>(Ui);
        info._game_obj = Hidden(Window);
        info.panelfurniture = Hidden(Ui + "/Info");
        info.label_name = Add<UILabel>(Ui + "/Info/LabelName");
        info.label_current = Node(Ui + "/Info/LabelCurrent");
        info.buttonbuy = Node(Ui + "/Info/ButtonBuy");
        Add<UILabel>(Ui + "/Info/ButtonBuy/Label");
        Node(Ui + "/Info/ButtonBuy/SpriteBg");
        info.buttonselect = Node(Ui + "/Info/ButtonSelect");
        info.buttonlock = Node(Ui + "/Info/ButtonLock");
        Add<UILabel>(Ui + "/Info/ButtonLock/LabelNum");
        info.panelgoldnotenough = Hidden(Ui + "/GoldNotEnough");
        info.panelgoldnotunlock = Hidden(Ui + "/GoldNotUnlock");
        // A missing panel is created here; any that Category created earlier is reused through the
        // cache.
        info.scenebuttonpanel = Panels.Select(p => Node(Window + "/" + p)).ToArray();

        // Outdoor: the pet, the Christmas set, the ball game and a clickable flower.
        const string O = "OutDoor/CameraOutDoor";
        PlayerAniController pet = Add<PlayerAniController>(O + "/Player");
        pet.repeatSet = Add<RepeatStateMachine>(O + "/Player");
        pet.AudioSet = Add<AudioSource>(O + "/Player");
        Animator animator = Add<Animator>(O + "/Player");
        PlayerExpression expression = Add<PlayerExpression>(O + "/Player");
        expression.playerControl = pet;
        expression.PlayerAni = animator;
        expression.MeshRender = Add<SkinnedMeshRenderer>(O + "/Player/Body");
        // Three durations and three percentages, one of each per expression entry.
        expression.expressTime = new[] { 0.5f, 0.5f, 0.5f };
        expression.expressPersent = new[] { 100f, 100f, 100f };
        PlayerIK ik = Add<PlayerIK>(O + "/Player");
        ik.PlayerControl = pet;
        ik.SelectCircle = Hidden(O + "/Player/SelectCircle");
        ik.PlayerAgent = Add<NavMeshAgent>(O + "/Player");
        ik.PlayerTree = Add<BehaviorTree>(O + "/Player");
        ik.PlayerAni = animator;
        PlayerIdleControl idle = Add<PlayerIdleControl>(O + "/Player");
        idle.Repeat = pet.repeatSet;
        idle.PlayerAnimator = animator;
        idle.AudioSet = pet.AudioSet;
        idle.Idle2 = Clip("Idle2");
        idle.IdleClip = new[] { Clip("Idle0"), Clip("Idle1") };
        idle.CurrentType = species;

        ChristmasSet christmas = Add<ChristmasSet>(O + "/ChristmasSet");
        // Each renderer gets its own new material, which is kept below as the normal look to
        // return to after the Christmas one.
        MeshRenderer tree = Painted(O + "/Tree"), cloud = Painted(O + "/Cloud"), grass = Painted(O + "/Grass");
        christmas.TreeRender = new[] { tree };
        christmas.TreeMaterial = new[] { tree.material };
        christmas.ChrisTreeMaterial = new[] { new Material("ChrisTree") };
        christmas.CloudRender = new[] { cloud };
        christmas.CloudMaterial = new[] { cloud.material };
        christmas.ChrisCloudMaterial = new[] { new Material("ChrisCloud") };
        christmas.GrassRender = new[] { grass };
        christmas.GrassMaterial = grass.material;
        christmas.GrassChrisMaterial = new Material("ChrisGrass");
        christmas.ChrisItems = Hidden(O + "/ChristmasSet/ChrisItems");
        christmas.Road = Node(O + "/Road");
        christmas.ChristmasTree = Node(O + "/ChristmasSet/ChrisItems/ChristmasTree").transform;
        christmas.SnowMan = Node(O + "/ChristmasSet/ChrisItems/SnowMan").transform;
        Node(O + "/ChristmasSet/ChrisItems/SnowMan/Scarf");
        christmas.Lantern = Node(O + "/ChristmasSet/ChrisItems/Lantern").transform;
        christmas.SnowBox = Node(O + "/ChristmasSet/ChrisItems/SnowBox").transform;
        christmas.FirePos = Node(O + "/ChristmasSet/FirePos").transform;
        for (int i = 0; i < FireWorks; i++)
        {
            // Each effect is a resource rather than a scene object, carrying a destroyByTime set
            // to 3 seconds.
            Prefab("FireWorks/Effect_" + i).AddComponent<destroyByTime>().DeatroyTime = 3f;
        }

        const string P = "OutDoor/UI/Panel_Common";
        Add<UIOutDoor>("OutDoor/UI").playerSet = pet;
        CanShowReaction ball = Add<CanShowReaction>(P);
        ball.Button = Node(P + "/ButtonBall");
        christmas.ButtonSet = ball.Button.AddComponent<CanShowButton>();
        ball.ButtonPoint = Node(P + "/ButtonBall/ButtonPoint");
        ball.UpgradeLight = Hidden(P + "/ButtonBall/UpgradeLight");
        christmas.ButtonMask = Add<UISprite>(P + "/ButtonFire/Mask");
        // The fire button's mask starts with no fill.
        christmas.ButtonMask.fillAmount = 0f;
        Hidden(P + "/ButtonFire");
        // Nine buttons: index 6 is the ball button, 8 the fire button, and the others are Button0
        // to Button5 and Button7. The ball and fire buttons come back from the cache rather than
        // being made twice.
        ball.Buttons = Enumerable.Range(0, 9).Select(i => Node(P + (i == 6 ? "/ButtonBall" : i == 8 ? "/ButtonFire" : "/Button" + i))).ToArray();
        ball.ProgressTex = Add<UITexture>(P + "/Progress");
        ball.Progress = Hidden(P + "/Progress");
        ball.PanelProgress = Hidden(P + "/PanelProgress");
        ball.RewardProgress = Add<UISprite>(P + "/PanelProgress/RewardProgress");
        ball.SmallGray = Node(P + "/PanelProgress/SmallGray");
        ball.BigGray = Node(P + "/PanelProgress/BigGray");
        ball.PanelEffect = Hidden(P + "/PanelEffect");
        ball.PanelReward = Hidden(P + "/PanelReward");
        ball.CoinNumber = Add<UILabel>(P + "/PanelReward/CoinNumber");
        ball.RewardAudio = Clip("Reward");
        // The ball reports its hits and its round's end to this CanShowReaction.
        Add<MoveItemRabbitBall>(O + "/RabbitBall").ShowReaction = ball;

        ClickItem flower = Add<ClickItem>(O + "/Flower");
        flower.ItemAni = Add<Animator>(O + "/Flower");
        flower.AudioSet = Add<AudioSource>(O + "/Flower");
        flower.AudioSet.clip = Clip("Flower");
        // The effect object starts inactive.
        flower.ItemPar = Hidden(O + "/Flower/Effect");

        // Entry 4 of the first half is the Christmas look.
        Category(Room.OutDoor, FurnitureType.DayNight, O + "/Sky", 10, false, Painted(O + "/Sky").gameObject, Painted(O + "/Ground").gameObject);

        Add<UILivingRoom>("LivingRoom/UI");
        Node("LivingRoom/UI/Panel_Common");
        // Prefab categories place objects under the holder node, and material categories paint a
        // renderer on the holder.
        Category(Room.LivingRoom, FurnitureType.Sofa, "LivingRoom/Sofa", 3, true);
        Category(Room.LivingRoom, FurnitureType.Wallpaper, "LivingRoom/Wallpaper", 3, false);
        Category(Room.BedRoom, FurnitureType.Bed, "BedRoom/Bed", 3, true);
        Category(Room.BathRoom, FurnitureType.Floor, "BathRoom/Floor", 3, false);
        Category(Room.Kitchenroom, FurnitureType.IceBox, "KitchenRoom/IceBox", 3, false);

        // Kitchen: the feeding pet, its mouth zone and the food tray.
        const string K = "KitchenRoom/CameraKitchenRoom";
        // The zone gets a BoxCollider so it can take mouse and physics events.
        MouseZoon mouth = Add<MouseZoon>(K + "/MouseZoon");
        Add<BoxCollider>(K + "/MouseZoon");
        mouth.audiosource = Add<AudioSource>(K + "/MouseZoon");
        mouth.FoodMovePos = Node(K + "/MouseZoon/FoodMovePos").transform;
        mouth.PlayerAnimator = Add<Animator>(K + "/Player");
        Add<AimIK>(K + "/Player");
        Add<PlayerSoundControl>(K + "/Player").EatAudio = Clip("Eat");
        mouth.randomEyes3D = Add<RandomEyes3D>(K + "/Player");
        // Makes Body0 to Body3.
        for (int i = 0; i < 4; i++)
        {
            Add<SkinnedMeshRenderer>(K + "/Player/Body" + i);
        }
        // Only these two species get a second Animator and AimIK on Head2, assigned as
        // PlayerAnimator2.
        if (species == PlayerAniController.PlayerType.HuskyDog || species == PlayerAniController.PlayerType.PuppyAndChick)
        {
            mouth.PlayerAnimator2 = Add<Animator>(K + "/Player/Head2");
            Add<AimIK>(K + "/Player/Head2");
        }
        mouth.AimControl = Add<AimBoxing>(K + "/AimTarget");
        // Three slots, each paired with a count panel of the same index.
        mouth.productfoods = new ProductFood[3];
        mouth.panel_foodcountlist = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            mouth.productfoods[i] = Add<ProductFood>(K + "/Tray/Slot" + i);
            // Slots sit 0.6 apart along x: slot 0 at 0.5, slot 1 at 1.1, slot 2 at 1.7.
            mouth.productfoods[i].transform.localPosition = new Vector3(0.5f + 0.6f * i, -1.5f, 63f);
            mouth.panel_foodcountlist[i] = Node("KitchenRoom/UI/FoodCount" + i);
            Add<UILabel>("KitchenRoom/UI/FoodCount" + i + "/CurrentCount");
        }
        mouth.buttonfoodadd = Node("KitchenRoom/UI/ButtonFoodAdd");
        mouth.buttonleftright = Node("KitchenRoom/UI/ButtonLeftRight");
        foreach (string food in Foods)
        {
            // Each food is a resource, not a scene object. The collider gives it mouse events, and
            // ClickFoodTrigger relies on the tag and DelayRemoveFood added here.
            GameObject prefab = Prefab("Food/" + food);
            prefab.tag = "Pickup";
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<Rigidbody>().isKinematic = true;
            prefab.AddComponent<ClickFoodTrigger>();
            prefab.AddComponent<DelayRemoveFood>();
        }

        // Dress room: hats and glasses are prefabs, eyes and skins materials on the body.
        const string D = "DressRoom/CameraDressRoom/Player";
        SkinnedMeshRenderer body = Add<SkinnedMeshRenderer>(D + "/Body");
        // Skin must be slot 0, because PlayerChangeSet writes the skin into the first material
        // slot.
        body.materials = new[] { new Material("Skin"), new Material("Eye") };
        Add<PlayerChangeSet>(D).DogRender = body;
        Category(Room.DressRoom, FurnitureType.Hat, D + "/HatPos", 3, true);
        // Category registers a path + "_Small" prefab for every prefab choice, so the suffixed
        // glasses resources exist.
        Category(Room.DressRoom, FurnitureType.Glasses, D + "/GlassesPos", 3, true).AddGlasses = "_Small";
        // Eye and skin choices paint the body given as target, not the wardrobe holder.
        Category(Room.DressRoom, FurnitureType.Eye, "DressRoom/Wardrobe/Eye", 3, false, body.gameObject);
        Category(Room.DressRoom, FurnitureType.Skin, "DressRoom/Wardrobe/Skin", 3, false, body.gameObject);

        // Bath: the foam is made on the pet.
        Node("BathRoom/CameraBathRoom/Player");
        GameObject bubble = Prefab("Foam/Bubble");
        // Halves the bubble resource's scale.
        bubble.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Add<FoamFactory>("BathRoom/CameraBathRoom/FoamFactory").foam = new[] { bubble };

        // Wake the scene: every root but the rooms after the first, the outdoor one.
        foreach (GameObject root in nodes.Values.Where(n => !n.transform.parent))
        {
            // Only parentless nodes are visited. IndexOf gives -1 for a non-room root and 0 for
            // OutDoor, which are both activated; the other room roots stay inactive.
            root.SetActive(Array.IndexOf(hud.RoomRoots, root) <= 0);
        }
        // One EngineHost frame runs after activation, before the first command is read.
        EngineHost.Frame();
    }

    /// <summary>
    /// A furniture or dress category: its choices and their placeholder resources, its
    /// ReactionCollection with an Interactable on holder, and its button in the room's panels.
    /// The first choice is free and selected, the third needs level 3.
    /// </summary>
    static ReplacFurnitureReaction Category(Room room, FurnitureType type, string holder, int count, bool prefab, params GameObject[] targets)
    {
        var reaction = ScriptableObject.CreateInstance<ReplacFurnitureReaction>();
        reaction.room = room;
        reaction.currentFurnitureType = type;
        reaction.is_outdoor = room == Room.OutDoor;
        // Explicit targets take precedence over the holder.
        reaction.replacefurnitureparent = targets.Length > 0 ? targets : new[] { prefab ? Node(holder) : Painted(holder).gameObject };
        reaction.furnituredatas = new FurnitureData[count];
        for (int i = 0; i < count; i++)
        {
            // The Room and FurnitureType values print by name, so choice 1 of the sofas is
            // "LivingRoom_Sofa_1", loaded from "Furniture/LivingRoom_Sofa_1".
            string name = room + "_" + type + "_" + i;
            string path = "Furniture/" + name;
            FurnitureData data;
            if (prefab)
            {
                var item = ScriptableObject.CreateInstance<FurnitureGameObjectData>();
                item.furniture_gameobj = path;
                // Both the normal and the "_Small" prefab are registered for each choice.
                Prefab(path);
                Prefab(path + "_Small");
                data = item;
            }
            else
            {
                var item = ScriptableObject.CreateInstance<FurnitureMetialData>();
                item.furniture_material = path;
                // Each material choice is registered as a resource named after its choice.
                EngineHost.AddResource(path, new Material(name));
                data = item;
            }
            // FurnitureData.Init keys its saves by room, type and this name, so choice 1 of the
            // sofas saves under "LivingRoom_Sofa_Sofa_1".
            data.furniture_name = type + "_" + i;
            // Prices are 0, 100, 200 and so on. FurnitureData counts a price of 0 as already
            // bought.
            data.furniture_price = i * 100;
            // Only choice 2 needs level 3; every other choice needs level 1.
            data.furniture_unlocklevel = i == 2 ? 3 : 1;
            data.furniture_is_slelect = i == 0;
            reaction.furnituredatas[i] = data;
        }
        ReactionCollection collection = Add<ReactionCollection>(holder);
        collection.reactions = new Reaction[] { reaction };
        Add<Interactable>(holder).defaultReactionCollection = collection;
        // Bedroom buttons go into both PanelBedRoom and PanelBedRoomPuppy. Every other room uses
        // RoomPanels: the room with enum value 0 gets Panels[4], "PanelOutDoor".
        foreach (int p in room == Room.BedRoom ? new[] { 0, 1 } : new[] { RoomPanels[(int)room] })
        {
            // For example, "FunitureButton(Sofa)" in the room's panel under the window.
            string button = Window + "/" + Panels[p] + "/FunitureButton(" + type + ")";
            Add<UIButton>(button);
            Add<Animator>(button);
            Add<UIFurnitureButton>(button).replacefurniture = collection;
        }
        return reaction;
    }

    /// <summary>
    /// The object at path, made with any missing parents; roots are made inactive.
    /// </summary>
    static GameObject Node(string path)
    {
        // A cached path is returned as is, so adding to an existing path adds components to the
        // same object.
        if (nodes.TryGetValue(path, out GameObject go))
            return go;
        int slash = path.LastIndexOf('/');
        go = new GameObject(path.Substring(slash + 1));
        // A root is made inactive as soon as it exists, so its children's scripts wait for the
        // activation at the end of Build.
        if (slash < 0)
            go.SetActive(false);
        else
            go.transform.parent = Node(path.Substring(0, slash)).transform;
        nodes[path] = go;
        return go;
    }

    static T Add<T>(string path) where T : Component
    {
        return Node(path).AddComponent<T>();
    }

    static GameObject Hidden(string path)
    {
        // Hiding a child does not affect the activation loop, which switches on roots only.
        Node(path).SetActive(false);
        return Node(path);
    }

    static MeshRenderer Painted(string path)
    {
        MeshRenderer renderer = Add<MeshRenderer>(path);
        // The material is named after the object's last path segment.
        renderer.material = new Material(renderer.name);
        return renderer;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Prefab(string path)
    {
        // The object is named after the last segment and is never added to nodes, so the
        // activation loop leaves it alone.
        var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        EngineHost.AddResource(path, prefab);
        return prefab;
    }
}
