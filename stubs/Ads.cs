// Stand-ins for the ad services, Google Mobile Ads (GoogleMobileAds.Api) and Unity Ads
// (UnityEngine.Advertisements): not their code, and no ad is fetched or shown. Each call prints one
// console line saying what it does; a load succeeds at once, a shown interstitial is then closed,
// and a shown video plays to its end.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        internal bool childDirected;

        public class Builder
        {
            bool childDirected;

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                childDirected = tagForChildDirectedTreatment;
                return this;
            }

            public AdRequest Build() { return new AdRequest { childDirected = childDirected }; }
        }
    }

    public class AdSize
    {
        readonly string name;
        AdSize(string name) { this.name = name; }

        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public override string ToString() { return name; }
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        readonly string label;

        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// adUnitId is ignored and only position and size go into the printed label, whereas the
        /// real BannerView requests ads for that unit.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { label = "[ads] " + position + " " + adSize + " banner"; }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine(label + " loaded" + (request.childDirected ? " (child-directed)" : ""));
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { Console.WriteLine(label + " shown"); }
        public void Hide() { Console.WriteLine(label + " hidden"); }
        public void Destroy() { Console.WriteLine(label + " destroyed"); }
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The ad unit ID is ignored here; the real InterstitialAd loads ads for that unit.
        /// </summary>
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[ads] interstitial loaded" + (request.childDirected ? " (child-directed)" : ""));
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ads] interstitial shown and closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { Console.WriteLine("[ads] interstitial destroyed"); }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId = "";

        // A video is ready once initialized.
        public static bool isInitialized { get; set; }

        /// <summary>
        /// gameId is ignored here, whereas Unity Ads initializes its service for the given game.
        /// </summary>
        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Console.WriteLine("[ads] Unity Ads initialized");
        }

        public static bool IsReady() { return isInitialized; }
        public static bool IsReady(string placementId) { return isInitialized; }
        public static void Show(ShowOptions showOptions) { Show("video", showOptions); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads] " + placementId + " played to its end");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
