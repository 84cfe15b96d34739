// Stand-in for the InMobiAds.Api SDK: an ad reports loaded once requested, and displayed/dismissed when shown; a rewarded video also completes its reward action.
using System;

namespace InMobiAds.Api
{
    public class InMobiPlugin
    {
        public InMobiPlugin(string accountId) { }
    }

    public class AdLoadFailedEventArgs : EventArgs
    {
        public string Error;
    }

    public class AdRewardActionCompletedEventArgs : EventArgs
    {
        public string Rewards;
    }

    public class InterstitialAd
    {
        bool ready;
        public event EventHandler<EventArgs> OnAdLoadSucceeded;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<EventArgs> OnAdDisplayed;
        public event EventHandler<EventArgs> OnAdDismissed;

        public InterstitialAd(string placementId) { }
        /// <summary>
        /// Succeeds at once; the real SDK loads over the network and can fail.
        /// </summary>
        public void LoadAd() { ready = true; OnAdLoadSucceeded?.Invoke(this, EventArgs.Empty); }
        public bool isReady() { return ready; }
        public void Show()
        {
            if (!ready)
                return;
            ready = false;
            OnAdDisplayed?.Invoke(this, EventArgs.Empty);
            OnAdDismissed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerAd
    {
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;

        public BannerAd(string placementId, int width, int height, int position) { }
        /// <summary>
        /// Shows no banner; the SDK loads and displays one.
        /// </summary>
        public void LoadAd() { }
        public void DestroyAd() { }
    }

    public class RewardedVideoAd
    {
        bool ready;
        public event EventHandler<AdLoadFailedEventArgs> OnAdLoadFailed;
        public event EventHandler<EventArgs> OnAdDisplayed;
        public event EventHandler<EventArgs> OnAdDismissed;
        public event EventHandler<AdRewardActionCompletedEventArgs> OnAdRewardActionCompleted;

        public RewardedVideoAd(string placementId) { }
        public void LoadAd() { ready = true; }
        public bool isReady() { return ready; }
        public void Show()
        {
            if (!ready)
                return;
            ready = false;
            OnAdDisplayed?.Invoke(this, EventArgs.Empty);
            // The reward completes on every show, before dismissal, whatever the user watched.
            OnAdRewardActionCompleted?.Invoke(this, new AdRewardActionCompletedEventArgs { Rewards = "reward" });
            OnAdDismissed?.Invoke(this, EventArgs.Empty);
        }
    }
}
