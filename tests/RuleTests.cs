/*
 * Checks the rules the play tests rest on: how the saved food list merges and drops entries, and
 * how the kitchen tray pages. It also covers feeding refusals, reward tiers, locked purchases and
 * wrap-around choices. Other tests cover firework and foam limits, ad request throttling and
 * fallbacks, expression fades, and panels that depend on species or product name. Each test starts
 * from cleared saves and a rebuilt scene, like the play tests. Some write saved values or ad flags
 * directly between commands to reach a branch quickly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules and branches that the play tests rest on.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Reads slots 0 to 2 in order, giving each slot's first child's name or "-" when it is empty,
    /// so a whole tray compares as one array.
    /// </summary>
    string[] Tray()
    {
        return Enumerable.Range(0, 3).Select(i => Obj(K + "/Tray/Slot" + i).transform)
            .Select(slot => slot.childCount == 0 ? "-" : slot.GetChild(0).name).ToArray();
    }

    /// <summary>
    /// Entries are saved as name+count+value. Adding Apple again sums the counts, 2 + 1 = 3, at
    /// Apple's first position, so Milk stays second. Adding -3 brings Apple to zero and removes it.
    /// A negative count for Bone, which is absent, leaves the list unchanged.
    /// </summary>
    [Fact]
    public void FoodListKeepsTheOrderFirstAddedAndDropsAFoodAtZero()
    {
        PlayerPrefsKey.AddCurrentFood("Apple", 2, 10f);
        PlayerPrefsKey.AddCurrentFood("Milk", 1, 5f);
        PlayerPrefsKey.AddCurrentFood("Apple", 1, 10f);
        Assert.Equal(new[] { "Apple+3+10", "Milk+1+5" }, PlayerPrefsKey.GetCurrentFood());
        PlayerPrefsKey.AddCurrentFood("Apple", -3, 10f);
        PlayerPrefsKey.AddCurrentFood("Bone", -1, 20f);
        Assert.Equal(new[] { "Milk+1+5" }, PlayerPrefsKey.GetCurrentFood());
    }

    /// <summary>
    /// With four foods the tray shows three, starting at the last: indices 3, 0, 1. ButtonLeft
    /// moves the start back one, giving 2, 3, 0. Two ButtonRight presses move it forward two,
    /// giving 0, 1, 2.
    /// </summary>
    [Fact]
    public void TrayIsARingPastThreeFoodsAndShowsTheAddButtonWithNone()
    {
        OpenKitchen("Apple+1+10;Bone+1+20;Milk+1+5;SyrupEnergy+1+0");
        Assert.Equal(new[] { "SyrupEnergy", "Apple", "Bone" }, Tray());
        Assert.True(Obj("KitchenRoom/UI/ButtonLeftRight").activeSelf);
        Do(K + "/MouseZoon ButtonLeft");
        Assert.Equal(new[] { "Milk", "SyrupEnergy", "Apple" }, Tray());
        Do(K + "/MouseZoon ButtonRight");
        Do(K + "/MouseZoon ButtonRight");
        Assert.Equal(new[] { "Apple", "Bone", "Milk" }, Tray());

        // Writing the saved list and pressing ButtonRight rebuilds the tray from it. A single food
        // leaves slots 1 and 2 empty, shows its count 4, and hides the paging and add buttons. An
        // empty list then shows the add button.
        PlayerPrefs.SetString("CurrentFood", "Milk+4+5");
        Do(K + "/MouseZoon ButtonRight");
        Assert.Equal(new[] { "Milk", "-", "-" }, Tray());
        Assert.Equal("4", Get<UILabel>("KitchenRoom/UI/FoodCount0/CurrentCount").text);
        Assert.False(Obj("KitchenRoom/UI/FoodCount1").activeSelf);
        Assert.False(Obj("KitchenRoom/UI/ButtonLeftRight").activeSelf);
        Assert.False(Obj("KitchenRoom/UI/ButtonFoodAdd").activeSelf);
        PlayerPrefs.SetString("CurrentFood", "");
        Do(K + "/MouseZoon ButtonRight");
        Assert.True(Obj("KitchenRoom/UI/ButtonFoodAdd").activeSelf);
    }

    /// <summary>
    /// Entering and leaving the mouth zone without letting go fires Open then CloseNull, and
    /// nothing is eaten.
    /// </summary>
    [Fact]
    public void FullPetRefusesFoodAndFoodTakenOutUneatenClosesTheMouth()
    {
        OpenKitchen("Apple+1+10");
        string apple = K + "/Tray/Slot0/Apple";
        Animator head = Get<Animator>(K + "/Player");
        Do(K + "/MouseZoon OnTriggerEnter " + apple);
        Do(K + "/MouseZoon OnTriggerExit " + apple);
        Assert.Equal(new[] { "Open", "CloseNull" }, head.triggers);

        // With hunger at 100, feeding adds only Full, the apple stays in the saved list, and the
        // aim target is marked to go back.
        PlayerPrefsKey.SetStateHungerData(100f);
        Feed(apple);
        Wait(1.5f);
        Assert.Equal(new[] { "Open", "CloseNull", "Full" }, head.triggers);
        Assert.Equal(new[] { "Apple+1+10" }, PlayerPrefsKey.GetCurrentFood());
        Assert.True(Get<AimBoxing>(K + "/AimTarget").IsBack);
    }

    /// <summary>
    /// The syrups act by name: the energy syrup leaves sleep at 100 and the hunger syrup leaves
    /// hunger at 0, though both entries carry 0 as their third field.
    /// </summary>
    [Fact]
    public void SyrupsActByTheirName()
    {
        PlayerStateManager.instance.ChangeValueSleep(10f, false);
        OpenKitchen("SyrupEnergy+1+0;SyrupHungry+1+0");
        Feed(K + "/Tray/Slot0/SyrupEnergy");
        Feed(K + "/Tray/Slot1/SyrupHungry");
        Wait(1.3f);
        Assert.Equal(100f, PlayerPrefs.GetFloat("StateSleep"));
        Assert.Equal(0f, PlayerPrefsKey.GetStateHungerData());
    }

    /// <summary>
    /// A fill of 0.39 pays nothing, so after 5.1 seconds neither panel is on, whereas PlayTests'
    /// 0.4 pays 10. A fill of 0.9 sets the Reward clip and offers +20. Watching the video pays
    /// double, taking coins from 0 to 40, and closes the panel.
    /// </summary>
    [Fact]
    public void RewardTiersPayTenOrTwentyAndTheVideoDoublesThem()
    {
        CanShowReaction ball = Get<CanShowReaction>(P);
        PlayerAniController pet = Get<PlayerAniController>(O + "/Player");
        ball.ShowRewardEffect(0.39f, pet);
        Wait(5.1f);
        Assert.False(Obj(P + "/PanelEffect").activeSelf);
        Assert.False(Obj(P + "/PanelReward").activeSelf);

        ball.ShowRewardEffect(0.9f, pet);
        Assert.Equal("Reward", pet.AudioSet.clip.name);
        Wait(5.1f);
        Assert.Equal("+ 20", Get<UILabel>(P + "/PanelReward/CoinNumber").text);
        Do(P + " WatchTvForReward");
        Assert.Equal(40, PlayerPrefsKey.GetGameCoins());
        Assert.False(Obj(P + "/PanelReward").activeSelf);
    }

    /// <summary>
    /// With Advertisement not initialised, ClickButton on the locked ball starts a round at once,
    /// does not save HaveBuyHitBall and hides Button0. Setting IsInChristmas during the round makes
    /// its end show the fire button instead of the ball button.
    /// </summary>
    [Fact]
    public void LockedBallStartsARoundAtOnceWhenNoAdIsReady()
    {
        PlayerPrefs.SetInt("HaveBuyBall", 1);
        Restart();
        Advertisement.isInitialized = false;
        Do(P + " ClickButton");
        Assert.True(MoveItemRabbitBall.Instance.IsMove);
        Assert.Equal(0, PlayerPrefs.GetInt("HaveBuyHitBall"));
        Assert.False(Obj(P + "/Button0").activeSelf);

        PlayerPrefsKey.IsInChristmas = true;
        Wait(10.1f);
        Assert.False(Obj(P + "/ButtonBall").activeSelf);
        Assert.True(Obj(P + "/ButtonFire").activeSelf);
    }

    /// <summary>
    /// The first wallpaper entry shows SpriteBg on the buy button, and buying it with 0 coins opens
    /// GoldNotEnough.
    /// </summary>
    [Fact]
    public void BuyingNeedsTheCoinsAndTheLevel()
    {
        Do("UIRoot OpenLivingRoomScene");
        OpenCategory("PanelLivingRoom", "Wallpaper");
        Do(Ui + " ButtonRight");
        Assert.True(Obj(Info + "/ButtonBuy/SpriteBg").activeSelf);
        Do(Ui + " ButtonBuy");
        Assert.True(Obj(Ui + "/GoldNotEnough").activeSelf);
        Do(Ui + " ButtonCloseNotEnoughGold");
        Assert.False(Obj(Ui + "/GoldNotEnough").activeSelf);

        // With 1000 coins the next entry is locked at 3. ButtonOk puts it on without paying,
        // ButtonBuy opens GoldNotUnlock and spends nothing, and the tried wallpaper stays on.
        PlayerPrefsKey.AddGameCoins(1000);
        Do(Ui + " ButtonRight");
        Assert.True(Obj(Info + "/ButtonLock").activeSelf);
        Assert.Equal("3", Get<UILabel>(Info + "/ButtonLock/LabelNum").text);
        Do(Ui + " ButtonOk");
        Do(Ui + " ButtonBuy");
        Assert.True(Obj(Ui + "/GoldNotUnlock").activeSelf);
        Do(Ui + " ButtonCloseNotUnlock");
        Assert.False(Obj(Ui + "/GoldNotUnlock").activeSelf);
        Assert.Equal(1000, PlayerPrefsKey.GetGameCoins());
        Assert.Equal("LivingRoom_Wallpaper_2", Get<MeshRenderer>("LivingRoom/Wallpaper").material.name);

        // The following entry shows LabelCurrent, and Buttonback puts wallpaper 0 back, undoing
        // the trial.
        Do(Ui + " ButtonRight");
        Assert.True(Obj(Info + "/LabelCurrent").activeSelf);
        Do(Ui + " Buttonback");
        Assert.Equal("LivingRoom_Wallpaper_0", Get<MeshRenderer>("LivingRoom/Wallpaper").material.name);
    }

    /// <summary>
    /// Left from the first entry wraps to DayNight_4, whose ground material is 9. Back at entry 0
    /// the ground material is 5, so the ground uses the entry number plus five.
    /// </summary>
    [Fact]
    public void OutdoorChoicesBrowseTheFirstHalfAndPaintTheSecondHalfToo()
    {
        OpenCategory("PanelOutDoor", "DayNight");
        Do(Ui + " ButtonLeft");
        Assert.Equal("DayNight_4", Shown());
        Assert.Equal("OutDoor_DayNight_9", Get<MeshRenderer>(O + "/Ground").material.name);
        Do(Ui + " ButtonRight");
        Assert.Equal("DayNight_0", Shown());
        Assert.Equal("OutDoor_DayNight_5", Get<MeshRenderer>(O + "/Ground").material.name);
    }

    /// <summary>
    /// The seventh call is refused, leaving six effects whose prefabs cycle 0, 1, 2. Six calls wrap
    /// the index through three values back to 0.
    /// </summary>
    [Fact]
    public void FireworksStopAtSixAndTheEffectsComeRoundAgain()
    {
        for (int i = 0; i < 7; i++)
        {
            Do(O + "/ChristmasSet ShowFireWork");
        }
        Transform firePos = Obj(O + "/ChristmasSet/FirePos").transform;
        Assert.Equal(6, firePos.childCount);
        Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }.Select(i => "Effect_" + i + "(Clone)"), Enumerable.Range(0, 6).Select(i => firePos.GetChild(i).name));
        Assert.Equal(0, PlayerPrefsKey.FireWorkIndex);
    }

    /// <summary>
    /// A foam 0.15 from an existing one is refused, while one at 0.3 is kept, leaving 2. Thirty
    /// more, a unit apart, stop at 20 children in all.
    /// </summary>
    [Fact]
    public void FoamKeepsItsSpacingAndStopsAtTwenty()
    {
        FoamFactory foam = Get<FoamFactory>("BathRoom/CameraBathRoom/FoamFactory");
        Do("UIRoot OpenBathScene");
        Transform pet = Obj("BathRoom/CameraBathRoom/Player").transform;
        foam.ProductFoam(pet, new Vector3(0f, 0f, 0f));
        foam.ProductFoam(pet, new Vector3(0.15f, 0f, 0f));
        foam.ProductFoam(pet, new Vector3(0.3f, 0f, 0f));
        Assert.Equal(2, pet.childCount);
        for (int i = 0; i < 30; i++)
        {
            foam.ProductFoam(pet, new Vector3(1f + i, 0f, 0f));
        }
        Assert.Equal(20, pet.childCount);
    }

    /// <summary>
    /// A request while the first interstitial loads keeps the same object. After 600 seconds a
    /// request makes a new one, and a failed load lets the next request replace it at once.
    /// </summary>
    [Fact]
    public void InterstitialRequestIsRefusedWhileOneLoadsForSixHundredSeconds()
    {
        MobileAdsManager ads = Get<MobileAdsManager>("GameManager");
        GoogleMobileAds.Api.InterstitialAd first = ads.interstitial;
        ads.RequestInterstitial();
        Assert.Same(first, ads.interstitial);
        Wait(600f);
        ads.RequestInterstitial();
        Assert.NotSame(first, ads.interstitial);
        GoogleMobileAds.Api.InterstitialAd second = ads.interstitial;
        ads.HandleInterstitialFailedToLoad(null, null);
        ads.RequestInterstitial();
        Assert.NotSame(second, ads.interstitial);
    }

    /// <summary>
    /// A second manager's object is destroyed after a frame, so Unity's object test reads false.
    /// main stays the first, and "Init Google Ads" is logged exactly once.
    /// </summary>
    [Fact]
    public void ASecondAdsManagerGoesAndTheFirstStays()
    {
        MobileAdsManager first = MobileAdsManager.main;
        GameObject again = new GameObject("GameManager");
        again.AddComponent<MobileAdsManager>();
        Wait(0.02f);
        Assert.Same(first, MobileAdsManager.main);
        Assert.False(again);
        Assert.Single(Log.ToString().Split('\n'), line => line.Trim() == "Init Google Ads");
    }

    /// <summary>
    /// The anchor picks the banner: UpperRight gives a top SmartBanner and MiddleCenter a bottom
    /// Banner, each read from the last logged line.
    /// </summary>
    [Fact]
    public void AdsShowTheBannerByAnchorAndAVideoThenLoadsTheScene()
    {
        Do("GameManager ShowBannerAds UpperRight");
        Assert.EndsWith("[ads] Top SmartBanner banner shown", Log.ToString().Trim());
        Do("GameManager ShowBannerAds MiddleCenter");
        Assert.EndsWith("[ads] Bottom Banner banner shown", Log.ToString().Trim());

        // The rewarded video plays to its end and then the scene loads. With Advertisement
        // uninitialised the scene still loads. Split at the first space keeps only "= False" of
        // the isRewardedAdReady reply.
        Do("GameManager ShowSpecialVideo Shop");
        Assert.Contains("[ads] rewardedVideo played to its end", Log.ToString());
        Assert.Equal("Shop", SceneManager.GetActiveScene().name);
        Advertisement.isInitialized = false;
        Do("GameManager ShowSpecialVideo Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("= False", Do("GameManager isRewardedAdReady").Split(' ', 2)[1]);
    }

    /// <summary>
    /// Touching 0.08 seconds into shape 1's fade-in interrupts it part way, and shape 2 still fades
    /// up afterwards. ListenCallBack 2 keeps shape 2 above 90, and ListenCallBack 1 fades it down
    /// to 0 within 0.6 seconds.
    /// </summary>
    [Fact]
    public void ListenFadeStartsFromTheShapesWeightNow()
    {
        SkinnedMeshRenderer body = Get<SkinnedMeshRenderer>(O + "/Player/Body");
        Do(O + "/Player ExpressionCall 1");
        Wait(0.08f);
        Do(O + "/Player OnMouseDown");
        Wait(0.5f);
        Do(O + "/Player ExpressionCall 2");
        Wait(0.6f);
        Do(O + "/Player ListenCallBack 2");
        Assert.True(body.GetBlendShapeWeight(2) > 90f);
        Do(O + "/Player ListenCallBack 1");
        Wait(0.6f);
        Assert.Equal(0f, body.GetBlendShapeWeight(2));
    }

    /// <summary>
    /// Shape 1, cut off by ExpressionCall 2, is left fading out. Either EndCall 1 or a further
    /// ExpressionCall 0 still brings it to exactly 0 within a second. In the second case shape 0
    /// reaches 100.
    /// </summary>
    [Fact]
    public void EndCallOrANewExpressionZeroesAShapeLeftFadingOut()
    {
        SkinnedMeshRenderer body = Get<SkinnedMeshRenderer>(O + "/Player/Body");
        Do(O + "/Player ExpressionCall 1");
        Wait(0.1f);
        Do(O + "/Player ExpressionCall 2");
        Do(O + "/Player EndCall 1");
        Wait(1f);
        Assert.Equal(0f, body.GetBlendShapeWeight(1));

        Do(O + "/Player ExpressionCall 1");
        Wait(0.2f);
        Do(O + "/Player ExpressionCall 2");
        Do(O + "/Player ExpressionCall 0");
        Wait(1f);
        Assert.Equal(0f, body.GetBlendShapeWeight(1));
        Assert.Equal(100f, body.GetBlendShapeWeight(0));
    }

    /// <summary>
    /// A tap while IsMouseOverUI is set fires no trigger. After two normal taps the effect is off
    /// again. A tap followed by OnBecameInvisible turns off the effect, the animator and the sound.
    /// </summary>
    [Fact]
    public void SceneItemIgnoresTapsOverTheUiAndResetsOffScreen()
    {
        PlayerPrefsKey.IsMouseOverUI = true;
        Do(O + "/Flower OnMouseDown");
        Assert.Empty(Get<Animator>(O + "/Flower").triggers);
        PlayerPrefsKey.IsMouseOverUI = false;
        Do(O + "/Flower OnMouseDown");
        Do(O + "/Flower OnMouseDown");
        Assert.False(Obj(O + "/Flower/Effect").activeSelf);
        Do(O + "/Flower OnMouseDown");
        Do(O + "/Flower OnBecameInvisible");
        Assert.False(Obj(O + "/Flower/Effect").activeSelf);
        Assert.False(Get<Animator>(O + "/Flower").enabled);
        Assert.False(Get<AudioSource>(O + "/Flower").isPlaying);
    }

    /// <summary>
    /// A Puppy save with the My Cat product name, both set before Restart, makes the bed room show
    /// PanelBedRoomPuppy instead of PanelBedRoom. It also hides the dress room's Eye button, and
    /// Buttonback from the dress room returns to the bed room.
    /// </summary>
    [Fact]
    public void PanelsFollowTheSpeciesAndTheBuild()
    {
        PlayerPrefs.SetInt("PlayerType", (int)PlayerAniController.PlayerType.Puppy);
        Restart("My Cat");
        Do("UIRoot OpenBedRoomScene");
        Do(Ui + " _Show");
        Assert.True(Obj(GameScene.Window + "/PanelBedRoomPuppy").activeSelf);
        Assert.False(Obj(GameScene.Window + "/PanelBedRoom").activeSelf);
        Do(Ui + " Buttonback");
        Do("UIRoot OpenDressRoomScene");
        Do(Ui + " _Show");
        Assert.False(Obj(GameScene.Window + "/PanelDressRoom/FunitureButton(Eye)").activeSelf);
        Do(Ui + " Buttonback");
        Assert.True(Obj("BedRoom").activeSelf);
    }

    /// <summary>
    /// For a HuskyDog, IdleCallBack 7 sets Idle1. IdleCallBack 1 sets IdleType between 1 and 3 and
    /// leaves the pet Idle, unlike the PlayAction of the fresh-save pet in PlayTests.
    /// </summary>
    [Fact]
    public void IdleCallsDependOnTheSpecies()
    {
        PlayerPrefs.SetInt("PlayerType", (int)PlayerAniController.PlayerType.HuskyDog);
        Restart();
        Do(O + "/Player IdleCallBack 7");
        Assert.Equal("Idle1", Get<AudioSource>(O + "/Player").clip.name);
        Do(O + "/Player IdleCallBack 1");
        Assert.InRange((int)Get<Animator>(O + "/Player").parameters["IdleType"], 1, 3);
        Assert.Equal(RepeatStateMachine.AnimalsStates.Idle, Get<RepeatStateMachine>(O + "/Player").currentState);
    }

    /// <summary>
    /// Under the Talking Dog product name the dress room starts with the Small glasses variant, and
    /// the eye list paints the body's second material. The first skin step right applies
    /// DressRoom_Skin_1 and saves Skin_1 under DogDress.
    /// </summary>
    [Fact]
    public void DressVariantsEyesAndTheDogBuildsSkin()
    {
        const string pet = "DressRoom/CameraDressRoom/Player";
        Restart("Talking Dog");
        Do("UIRoot OpenDressRoomScene");
        Wait(0.1f);
        Assert.Equal("DressRoom_Glasses_0_Small(Clone)", Obj(pet + "/GlassesPos").transform.GetChild(0).name);
        OpenCategory("PanelDressRoom", "Eye");
        Do(Ui + " ButtonRight");
        Assert.Equal("DressRoom_Eye_1", Get<SkinnedMeshRenderer>(pet + "/Body").materials[1].name);

        OpenCategory("PanelDressRoom", "Skin");
        Do(Ui + " ButtonRight");
        Do(Ui + " ButtonOk");
        Assert.Equal("DressRoom_Skin_1", Get<SkinnedMeshRenderer>(pet + "/Body").materials[0].name);
        Assert.Equal("Skin_1", PlayerPrefs.GetString("DogDress"));
    }
}
