/*
 * Plays each feature of the game end to end through the base class. xUnit makes a new instance per
 * test, so each test starts from cleared saves and a freshly built scene. Steps are sent as
 * object-path commands through Do, which fails on any reply containing "failed". Time is moved on
 * with Wait, so timers and coroutines get to run. Restart rebuilds the scene from the saves, so
 * saved values written before it take effect. Dispose also fails a test whose steps logged
 * "Error:", even when every assertion passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One short test for each thing the game does, run from the start's scene as a player runs it.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// On fresh saves the ball button is hidden, and setting HaveBuyBall only shows in the scene
    /// after Restart rebuilds it. The first tap saves HaveBuyHitBall and lights UpgradeLight
    /// without moving the ball. Only a second tap, after the light has gone out, starts the round.
    /// </summary>
    [Fact]
    public void BallButtonShowsOnceBoughtAndTheRewardedAdUnlocksIt()
    {
        Assert.False(Obj(P + "/ButtonBall").activeSelf);
        PlayerPrefs.SetInt("HaveBuyBall", 1);
        Restart();
        Assert.True(Obj(P + "/ButtonBall").activeSelf);
        Assert.True(Obj(P + "/ButtonBall/ButtonPoint").activeSelf);

        Do(P + " ClickButton");
        Assert.Equal(1, PlayerPrefs.GetInt("HaveBuyHitBall"));
        Assert.True(Obj(P + "/ButtonBall/UpgradeLight").activeSelf);
        Assert.False(MoveItemRabbitBall.Instance.IsMove);
        // 3.1 seconds has to be long enough for the upgrade light to switch itself off.
        Wait(3.1f);
        Assert.False(Obj(P + "/ButtonBall/UpgradeLight").activeSelf);

        Do(P + " ClickButton");
        Assert.True(MoveItemRabbitBall.Instance.IsMove);
    }

    /// <summary>
    /// With HaveBuyHitBall preset, the first ClickButton starts a round straight away, and the HUD
    /// hides while it runs.
    /// </summary>
    [Fact]
    public void BallRoundFillsTheRewardBarAndPaysWhenTimeIsUp()
    {
        PlayerPrefs.SetInt("HaveBuyHitBall", 1);
        Do(P + " ClickButton");
        Assert.False(Obj("UIRoot/HUD").activeSelf);
        for (int i = 0; i < 4; i++)
        {
            Do(O + "/RabbitBall OnMouseDown");
        }
        // Four taps give a fill of 0.4, compared to three decimal places, so float rounding from
        // repeated steps does not fail the check.
        Assert.Equal(0.4f, Get<UISprite>(P + "/PanelProgress/RewardProgress").fillAmount, 3);
        Assert.False(Obj(P + "/PanelProgress/SmallGray").activeSelf);
        Assert.True(Obj(P + "/PanelProgress/BigGray").activeSelf);

        // Ten seconds ends the round: the ball stops, HUD and Button0 come back, and the progress
        // bar gives way to the effect panel. Five more seconds bring the reward panel. Cancel then
        // pays its +10, taking coins from 0 to 10.
        Wait(10f);
        Assert.False(MoveItemRabbitBall.Instance.IsMove);
        Assert.True(Obj("UIRoot/HUD").activeSelf);
        Assert.True(Obj(P + "/Button0").activeSelf);
        Assert.False(Obj(P + "/PanelProgress").activeSelf);
        Assert.True(Obj(P + "/PanelEffect").activeSelf);
        Wait(5f);
        Assert.True(Obj(P + "/PanelReward").activeSelf);
        Assert.Equal("+ 10", Get<UILabel>(P + "/PanelReward/CoinNumber").text);
        Do(P + " Cancel");
        Assert.Equal(10, PlayerPrefsKey.GetGameCoins());
    }

    /// <summary>
    /// Buying needs coins, so 1000 are added first. Four steps right reach the entry that turns the
    /// Christmas set on, hides the road and ball button, swaps the tree material and sets
    /// IsInChristmas. Choosing another entry with ButtonOk reverses every one of those changes.
    /// </summary>
    [Fact]
    public void OutdoorEntryFourTurnsChristmasOnAndAnyOtherOff()
    {
        PlayerPrefsKey.AddGameCoins(1000);
        OpenCategory("PanelOutDoor", "DayNight");
        for (int i = 0; i < 4; i++)
        {
            Do(Ui + " ButtonRight");
        }
        Do(Ui + " ButtonBuy");
        Assert.True(Obj(O + "/ChristmasSet/ChrisItems").activeSelf);
        Assert.False(Obj(O + "/Road").activeSelf);
        Assert.False(Obj(P + "/ButtonBall").activeSelf);
        Assert.Equal("ChrisTree", Get<MeshRenderer>(O + "/Tree").material.name);
        Assert.True(PlayerPrefsKey.IsInChristmas);

        OpenCategory("PanelOutDoor", "DayNight");
        Do(Ui + " ButtonRight");
        Do(Ui + " ButtonOk");
        Assert.False(Obj(O + "/ChristmasSet/ChrisItems").activeSelf);
        Assert.True(Obj(O + "/Road").activeSelf);
        Assert.Equal("Grass", Get<MeshRenderer>(O + "/Grass").material.name);
        Assert.False(PlayerPrefsKey.IsInChristmas);

        // SetItemsPos places the snowman at the exact local position checked here and moves its
        // scarf to the PlayerAni layer, even while the set is switched off.
        Do(O + "/ChristmasSet SetItemsPos");
        Assert.Equal(new Vector3(2.903f, 0.11f, -86.4f), Obj(O + "/ChristmasSet/ChrisItems/SnowMan").transform.localPosition);
        Assert.Equal(LayerMask.NameToLayer("PlayerAni"), Obj(O + "/ChristmasSet/ChrisItems/SnowMan/Scarf").layer);
    }

    /// <summary>
    /// ShowFireWork adds one effect under FirePos and stops the pet. Half a second in, the fire
    /// button's mask reads 1/6 to three places. By 3.1 seconds the effect is gone and the pet is
    /// back in PlayAction.
    /// </summary>
    [Fact]
    public void FireworkStopsThePetForItsLifetimeAndLeavingClearsThem()
    {
        Transform firePos = Obj(O + "/ChristmasSet/FirePos").transform;
        RepeatStateMachine repeat = Get<RepeatStateMachine>(O + "/Player");
        Do(O + "/ChristmasSet ShowFireWork");
        Assert.Equal(1, firePos.childCount);
        Assert.Equal(RepeatStateMachine.AnimalsStates.Stop, repeat.currentState);
        Wait(0.5f);
        Assert.Equal(1f / 6f, Get<UISprite>(P + "/ButtonFire/Mask").fillAmount, 3);
        Wait(2.6f);
        Assert.Equal(0, firePos.childCount);
        Assert.Equal(RepeatStateMachine.AnimalsStates.PlayAction, repeat.currentState);

        // Opening the kitchen mid-firework clears FirePos and IsPlayFire at once, with no wait.
        Do(O + "/ChristmasSet ShowFireWork");
        Do("UIRoot OpenKitchenScene");
        Assert.Equal(0, firePos.childCount);
        Assert.False(PlayerPrefsKey.IsPlayFire);
    }

    /// <summary>
    /// A tap fires the item's Click trigger and shows its Effect child, and one second later both
    /// the animator and the effect are off.
    /// </summary>
    [Fact]
    public void SceneItemPlaysAndShowsItsEffectUntilAniTime()
    {
        Do(O + "/Flower OnMouseDown");
        Animator animator = Get<Animator>(O + "/Flower");
        Assert.Equal(new[] { "Click" }, animator.triggers);
        Assert.True(Obj(O + "/Flower/Effect").activeSelf);
        Wait(1f);
        Assert.False(animator.enabled);
        Assert.False(Obj(O + "/Flower/Effect").activeSelf);
    }

    /// <summary>
    /// No command is sent, because the fade runs from the scene's start. After 0.98 seconds GUI
    /// alpha is about 0.5, compared to one place. By 2.08 seconds the FadeIn component has removed
    /// itself.
    /// </summary>
    [Fact]
    public void FadeInClearsOverItsDurationThenRemovesItself()
    {
        Wait(0.98f);
        Assert.Equal(0.5f, GUI.color.a, 1);
        Wait(1.1f);
        Assert.Null(Get<FadeIn>("UIRoot/FadeIn"));
    }

    /// <summary>
    /// Two foams made a unit apart both become children of the bath pet, and after 0.3 seconds the
    /// first has grown to half scale. DestoryFoam at the given point removes one of them and sets
    /// the clean value to 75.
    /// </summary>
    [Fact]
    public void FoamGrowsOnThePetAndPoppingItCleans()
    {
        const string bath = "BathRoom/CameraBathRoom";
        Do("UIRoot OpenBathScene");
        Do(bath + "/FoamFactory ProductFoam " + bath + "/Player 0,1,0");
        Do(bath + "/FoamFactory ProductFoam " + bath + "/Player 0,1,1");
        Transform pet = Obj(bath + "/Player").transform;
        Assert.Equal(2, pet.childCount);
        Wait(0.3f);
        Assert.Equal(0.5f, pet.GetChild(0).localScale.x, 3);

        Do(bath + "/FoamFactory DestoryFoam 5,1,1.15");
        Assert.Equal(1, pet.childCount);
        Assert.Equal(75f, PlayerStateManager.instance.PlayerValueClean);
    }

    /// <summary>
    /// Interact on the sofa runs its reactions, and here those reactions open the Info panel with
    /// the name Sofa_0.
    /// </summary>
    [Fact]
    public void InteractRunsTheReactionsOfItsCollection()
    {
        Do("UIRoot OpenLivingRoomScene");
        Do("LivingRoom/Sofa Interact");
        Assert.True(Obj(Info).activeSelf);
        Assert.Equal("Sofa_0", Shown());
    }

    /// <summary>
    /// With an interstitial ready, ShowInterstitialAds shows and closes it, as the log records,
    /// then loads the named scene. Afterwards the manager reports an interstitial ready again.
    /// </summary>
    [Fact]
    public void InterstitialShownBeforeASceneLoadsItOnceClosed()
    {
        MobileAdsManager ads = Get<MobileAdsManager>("GameManager");
        Assert.True(ads.IsInterstitialReady);
        Do("GameManager ShowInterstitialAds Menu");
        Assert.Contains("[ads] interstitial shown and closed", Log.ToString());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(ads.IsInterstitialReady);
    }

    /// <summary>
    /// The saved list puts Apple in slot 0 and Bone in slot 1. Feeding the bone fires Open first.
    /// After 1.3 seconds hunger reads 70, the bone has left the saved list, the Eat clip is set and
    /// CloseEat has fired. One more second lets the tray rebuild, leaving slot 1 empty and its
    /// count hidden.
    /// </summary>
    [Fact]
    public void FoodBroughtToTheMouthIsEatenAndTheTrayRebuilt()
    {
        OpenKitchen("Apple+2+10;Bone+1+20");
        Feed(K + "/Tray/Slot1/Bone");
        Animator head = Get<Animator>(K + "/Player");
        Assert.Equal("Open", head.triggers[0]);
        Wait(1.3f);
        Assert.Equal(70f, PlayerPrefsKey.GetStateHungerData());
        Assert.Equal(new[] { "Apple+2+10" }, PlayerPrefsKey.GetCurrentFood());
        Assert.Equal("Eat", Get<AudioSource>(K + "/MouseZoon").clip.name);
        Assert.Contains("CloseEat", head.triggers);
        Wait(1f);
        Assert.Equal(0, Obj(K + "/Tray/Slot1").transform.childCount);
        Assert.False(Obj("KitchenRoom/UI/FoodCount1").activeSelf);
    }

    /// <summary>
    /// ExpressionCall 1 brings shape 1 to 100 within 0.6 seconds, and touching the pet takes it
    /// back to 0 in the same time.
    /// </summary>
    [Fact]
    public void ExpressionFadesInAndTheTouchFadesItOut()
    {
        SkinnedMeshRenderer body = Get<SkinnedMeshRenderer>(O + "/Player/Body");
        Do(O + "/Player ExpressionCall 1");
        Wait(0.6f);
        Assert.Equal(100f, body.GetBlendShapeWeight(1));
        Do(O + "/Player OnMouseDown");
        Wait(0.6f);
        Assert.Equal(0f, body.GetBlendShapeWeight(1));
    }

    /// <summary>
    /// StartDrag marks the pet dragged, shows its selection circle, disables the NavMeshAgent,
    /// stops the behaviour tree and sets ActionType to -1. EndDrag hides the circle, clears Drag
    /// and runs the tree again.
    /// </summary>
    [Fact]
    public void DraggingThePetStopsItsAgentAndTreeUntilLetGo()
    {
        Do(O + "/Player StartDrag");
        Assert.True(Get<PlayerAniController>(O + "/Player").IsDrag);
        Assert.True(Obj(O + "/Player/SelectCircle").activeSelf);
        Assert.False(Get<UnityEngine.AI.NavMeshAgent>(O + "/Player").enabled);
        Assert.False(Get<BehaviorDesigner.Runtime.BehaviorTree>(O + "/Player").running);
        Assert.Equal(-1, Get<Animator>(O + "/Player").parameters["ActionType"]);

        Do(O + "/Player EndDrag");
        Assert.False(Obj(O + "/Player/SelectCircle").activeSelf);
        Assert.Equal(false, Get<Animator>(O + "/Player").parameters["Drag"]);
        Assert.True(Get<BehaviorDesigner.Runtime.BehaviorTree>(O + "/Player").running);
    }

    /// <summary>
    /// For the species a fresh save gives, IdleCallBack 1 moves the pet to PlayAction and sets the
    /// Idle2 clip.
    /// </summary>
    [Fact]
    public void IdleCallPlaysTheDogsIdleSound()
    {
        Do(O + "/Player IdleCallBack 1");
        Assert.Equal(RepeatStateMachine.AnimalsStates.PlayAction, Get<RepeatStateMachine>(O + "/Player").currentState);
        Assert.Equal("Idle2", Get<AudioSource>(O + "/Player").clip.name);
    }

    /// <summary>
    /// With 150 coins, the second sofa shows a price of 100; buying leaves 50 and closes the Info
    /// panel.
    /// </summary>
    [Fact]
    public void BoughtFurnitureIsSelectedAndShownAgainAfterARestart()
    {
        PlayerPrefsKey.AddGameCoins(150);
        Do("UIRoot OpenLivingRoomScene");
        OpenCategory("PanelLivingRoom", "Sofa");
        Do(Ui + " ButtonRight");
        Assert.Equal("100", Get<UILabel>(Info + "/ButtonBuy/Label").text);
        Do(Ui + " ButtonBuy");
        Assert.Equal(50, PlayerPrefsKey.GetGameCoins());
        Assert.False(Obj(Info).activeSelf);

        Restart();
        Do("UIRoot OpenLivingRoomScene");
        // After Restart the bought sofa's prefab is rebuilt under the Sofa anchor, and the
        // 0.1-second wait gives it time to be instantiated.
        Wait(0.1f);
        Assert.Equal("LivingRoom_Sofa_1(Clone)", Obj("LivingRoom/Sofa").transform.GetChild(0).name);
    }

    /// <summary>
    /// Outdoors the window shows PanelOutDoor and hides the common panel. Buttonback restores that
    /// panel and the HUD and returns the pet from PlayAction to Idle.
    /// </summary>
    [Fact]
    public void FurniturePanelFollowsTheRoomAndBackReturnsToTheRoomLeft()
    {
        Do(O + "/Player IdleCallBack 1");
        Do(Ui + " _Show");
        Assert.True(Obj(GameScene.Window + "/PanelOutDoor").activeSelf);
        Assert.False(Obj(P).activeSelf);
        Do(Ui + " Buttonback");
        Assert.False(Obj(GameScene.Window).activeSelf);
        Assert.True(Obj(P).activeSelf);
        Assert.True(Obj("UIRoot/HUD").activeSelf);
        Assert.Equal(RepeatStateMachine.AnimalsStates.Idle, Get<RepeatStateMachine>(O + "/Player").currentState);

        // Going to the living room and then the dress room makes the window show the dress panel,
        // and Buttonback returns to the living room, the room just left.
        Do("UIRoot OpenLivingRoomScene");
        Assert.False(Obj("OutDoor").activeSelf);
        Do("UIRoot OpenDressRoomScene");
        Assert.Equal(PlayerStateManager.Room.DressRoom, PlayerStateManager.instance.GetCurrentRoom());
        Do(Ui + " _Show");
        Assert.True(Obj(GameScene.Window + "/PanelDressRoom").activeSelf);
        Assert.False(Obj(GameScene.Window + "/PanelOutDoor").activeSelf);
        Do(Ui + " Buttonback");
        Assert.True(Obj("LivingRoom").activeSelf);
        Assert.False(Obj("DressRoom").activeSelf);
        Assert.Equal(PlayerStateManager.Room.LivingRoom, PlayerStateManager.instance.GetCurrentRoom());
    }

    /// <summary>
    /// A hat bought with the 100 coins is instantiated under HatPos. Two steps left in the skin
    /// list followed by ButtonOk put DressRoom_Skin_1 on the body's first material.
    /// </summary>
    [Fact]
    public void DressingPutsTheHatOnThePetAndTheSkinOnItsBody()
    {
        const string pet = "DressRoom/CameraDressRoom/Player";
        PlayerPrefsKey.AddGameCoins(100);
        Do("UIRoot OpenDressRoomScene");
        OpenCategory("PanelDressRoom", "Hat");
        Do(Ui + " ButtonRight");
        Do(Ui + " ButtonBuy");
        Assert.Equal("DressRoom_Hat_1(Clone)", Obj(pet + "/HatPos").transform.GetChild(0).name);

        OpenCategory("PanelDressRoom", "Skin");
        Do(Ui + " ButtonLeft");
        Do(Ui + " ButtonLeft");
        Do(Ui + " ButtonOk");
        Assert.Equal("DressRoom_Skin_1", Get<SkinnedMeshRenderer>(pet + "/Body").materials[0].name);
    }
}
