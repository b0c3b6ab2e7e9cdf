/*
 * Keeps one persistent ad manager that runs Google Mobile Ads banners and interstitials, plus
 * Unity Ads videos, across scenes. Awake claims the static instance, creates both banner views and
 * an interstitial, and initializes Unity Ads. When each banner finishes loading, its callback
 * shows or hides it by the active scene's name. ShowInterstitialAds and ShowSpecialVideo store a
 * follow-up scene in the shared NextSceneName. That scene loads when the interstitial closes, when
 * the video reports any result, or at once if no ad is ready. An interstitial close only sets a
 * flag, which Update turns into the InterstitialClosed event.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MobileAdsManager : MonoBehaviour {
    // Banner
    private BannerView bannerViewTop;
    private BannerView bannerViewDown;

    // Interstitial

    [HideInInspector]
    public InterstitialAd interstitial;

    string BannerId = "YOUR_BANNER_AD_UNIT_ID";
    string InterstitalId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// Static handle to the surviving instance, which other code reaches through
    /// MobileAdsManager.main.
    /// </summary>
    public static MobileAdsManager main;

    public bool ShowBannerAdsOnStart = true;
    public bool BannerAdsIsTop = false;

    /// <summary>
    /// Time.time in seconds when the last interstitial request started, read by the in-flight
    /// timeout in RequestInterstitial.
    /// </summary>
    private float beforeTime;
    /// <summary>
    /// Set while an interstitial request is pending. It blocks duplicate requests and is cleared on
    /// failure, on close, or after the timeout.
    /// </summary>
    private bool IsInterstitialLoading;
    /// <summary>
    /// Set by the close callback and consumed by Update, which raises InterstitialClosed on the
    /// next frame.
    /// </summary>
    private bool IsInterstitialClosed;

    void Awake()
    {
        // The manager survives scene loads; a copy from a later load of its scene goes, so main
        // stays the first instance.
        if (main != null && main != this)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        main = this;
        Debug.Log("Init Google Ads");
        

        // Ads are requested here rather than in Start, so a duplicate instance that returned above
        // never creates ad views.
        RequestBannerTop();
        RequestBannerDown();
        RequestInterstitial();

        InitUnityAds();
    }

    void Start()
    {
        // The banner shown here is always the bottom one, whatever BannerAdsIsTop holds.
        if (ShowBannerAdsOnStart)
            ShowBannerAds(TextAnchor.LowerCenter);
    }

    #region Google Ad

    private void RequestBannerTop()
    {
        Debug.Log("RequestBannerTop");
        // The old view is destroyed before it is replaced, so repeated calls keep a single top
        // banner.
        if (bannerViewTop != null)
        {
            bannerViewTop.Destroy();
        }
        bannerViewTop = new BannerView(BannerId, AdSize.SmartBanner, AdPosition.Top);
        // Called when an ad request has successfully loaded.
        bannerViewTop.OnAdLoaded += HandleAdTopLoaded;
        
        // Requests are tagged for child-directed treatment only when the product name exactly
        // matches this title. The same test is repeated for the bottom banner and the
        // interstitial.
        if (Application.productName.CompareTo("Talking Bird") == 0)
        {
            bannerViewTop.LoadAd(CreateChildDirectedAdRequest());
        }
        else
        {
            bannerViewTop.LoadAd(CreateAdRequest());
        }
    }

    private void RequestBannerDown()
    {
        Debug.Log("RequestBannerDown");
        if (bannerViewDown != null)
        {
            bannerViewDown.Destroy();
        }
        bannerViewDown = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        bannerViewDown.OnAdLoaded += HandleAdDownLoaded;
        if (Application.productName.CompareTo("Talking Bird") == 0)
        {
            bannerViewDown.LoadAd(CreateChildDirectedAdRequest());
        }
        else
        {
            bannerViewDown.LoadAd(CreateAdRequest());
        }
    }

    /// <summary>
    /// A banner that finishes loading outside the named scene is hidden immediately, so it stays
    /// out of sight until ShowBannerAds is called.
    /// </summary>
    public void HandleAdTopLoaded(object sender, EventArgs args)
    {
        if(SceneManager.GetActiveScene().name.CompareTo("GameScene") == 0)
        {
            bannerViewTop.Show();
        }
        else
        {
            bannerViewTop.Hide();
        }
        print("HandleAdLoaded Top event received");
    }

    public void HandleAdDownLoaded(object sender, EventArgs args)
    {
        if (SceneManager.GetActiveScene().name.CompareTo("Games")==0)
        {
            bannerViewDown.Show();
        }
        else
        {
            bannerViewDown.Hide();
        }
        print("HandleAdLoaded Down event received");
    }

    public void ShowBannerAds(TextAnchor anchor)
    {
        // Only the three Upper anchors pick the top banner. Every other anchor, including the
        // Middle ones, shows the bottom banner; for example, MiddleLeft shows the bottom banner.
        if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight)
        {
            bannerViewTop.Show();
        }
        else
        {
            bannerViewDown.Show();
        }
    }

    public void HideBannerAds()
    {
        if (bannerViewTop != null)
        {
            bannerViewTop.Hide();
        }
        if (bannerViewDown != null)
        {
            bannerViewDown.Hide();
        }
    }

    public void DestroyBanner()
    {
        if (bannerViewTop != null)
        {
            bannerViewTop.Destroy();
        }
        if (bannerViewDown != null)
        {
            bannerViewDown.Destroy();
        }
    }

    

    public void RequestInterstitial()
    {
        if (IsInterstitialLoading)
        {
            // The in-flight guard expires after 600 seconds. A load started at Time.time 100 that
            // never reports back blocks new requests until 700.
            if (Time.time - beforeTime >= 600)
            {
                IsInterstitialLoading = false;
            }
            else
            {
                Debug.Log("Interstitial Is Loading");
                return;
            }
        }
        
        Debug.Log("RequestInterstitial");
        IsInterstitialLoading = true;
        beforeTime = Time.time;

        // The previous ad is destroyed before its replacement is built, so its handlers stop
        // firing.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(InterstitalId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;

        if (Application.productName.CompareTo("Talking Bird")==0)
        {
            interstitial.LoadAd(CreateChildDirectedAdRequest());
        }
        else
        {
            interstitial.LoadAd(CreateAdRequest());
        }
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, EventArgs args)
    {
        IsInterstitialLoading = false;
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
        // The loading flag is cleared before re-requesting, so the guard does not reject the new
        // request for the next interstitial.
        IsInterstitialLoading = false;
        RequestInterstitial();

        IsInterstitialClosed = true;
    }    
    

    public void ShowInterstitial()
    {
        // When no ad is loaded, the request goes through RequestInterstitial's guard, so an
        // attempt already in flight is not duplicated.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            RequestInterstitial();
        }
    }

    public bool IsInterstitialReady
    {
        get
        {
            return interstitial.IsLoaded();
        }
    }


    /// <summary>
    /// The handler is subscribed only when the ad is actually shown. With no loaded ad and an empty
    /// nextScene, nothing happens and no new request is made.
    /// </summary>
    public void ShowInterstitialAds(string nextScene = "")
    {
        NextSceneName = nextScene;
        if (interstitial.IsLoaded())
        {
            InterstitialClosed += OnInterstitialClosed;
            interstitial.Show();
        }
        else if (!nextScene.Equals(string.Empty))
        {
            SceneManager.LoadScene(nextScene);
        }
    }

    /// <summary>
    /// Parameterless delegate for InterstitialClosed. Inside this class its name hides
    /// System.EventHandler.
    /// </summary>
    public delegate void EventHandler();

    public event EventHandler InterstitialClosed;

    private void OnInterstitialClosed()
    {
        // The handler removes itself, so a later InterstitialClosed does not reload this scene.
        InterstitialClosed -= OnInterstitialClosed;

        if (!NextSceneName.Equals(string.Empty))
        {
            SceneManager.LoadSceneAsync(NextSceneName);
        }
    }

    private void Update()
    {
        if (IsInterstitialClosed)
        {
            IsInterstitialClosed = false;

            // The null check skips raising the event when nothing is subscribed.
            if (InterstitialClosed != null)
            {
                InterstitialClosed();
            }
        }
    }


    #endregion

    #region Unity Ad

    private void InitUnityAds()
    {
        if (!Advertisement.isInitialized)
        {
            // Initialization runs only once per app session, because later instances and calls see
            // isInitialized already set.
            Advertisement.Initialize(Advertisement.gameId);
        }
    }

    public bool isVideoAdReady()
    {
        return Advertisement.IsReady();
    }

    public void ShowVideoAd()
    {
        // This uses the default placement and shares HandleShowResult, so it also loads whatever
        // NextSceneName holds.
        Advertisement.Show(new ShowOptions { resultCallback = HandleShowResult });
    }

    public void ShowSpecialVideo(string nextScene = "")
    {
        // NextSceneName is set only when the rewardedVideo placement is ready. Otherwise the scene
        // loads immediately, so the caller still advances.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            NextSceneName = nextScene;
            Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = HandleShowResult });
        }
        else if (!nextScene.Equals(string.Empty))
        {
            SceneManager.LoadScene(nextScene);
        }
    }

    private string NextSceneName = string.Empty;

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        // The follow-up scene loads for every result, including Skipped and Failed.
        if (!NextSceneName.Equals(string.Empty))
        {
            SceneManager.LoadScene(NextSceneName);
        }
    }
    #endregion

    /// <summary>
    /// Rewarded video ad
    /// </summary>
    public bool isRewardedAdReady()
    {
        return Advertisement.IsReady();
    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .Build();
    }

    private AdRequest CreateChildDirectedAdRequest()
    {
        // This builder matches CreateAdRequest apart from the child-directed tag.
        return new AdRequest.Builder()
                .TagForChildDirectedTreatment(true)
                .Build();
    }

}
