// Stand-in for the GoogleMobileAds.Api SDK: an ad reports loaded once requested, and opened/closed when shown; a rewarded video also pays its reward.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// Loads at once and never fails; the real SDK fetches over the network and can fail.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() { return loaded; }
        /// <summary>
        /// Opening and closed fire at once; the SDK closes only when the user dismisses the ad.
        /// </summary>
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
        public void Destroy() { loaded = false; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // Always pays a fixed reward of 1; the SDK pays only once viewing completes.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
