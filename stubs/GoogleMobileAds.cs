// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api, AdMob). No ad is fetched or shown: a
// banner or interstitial keeps its loaded and shown state and prints what it does, with its ad unit
// id and the request's extras. A shown interstitial stays on screen until the host closes it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }
    public enum AdPosition { Bottom }

    public class AdRequest
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public override string ToString() => string.Join(", ", extras.Select(e => e.Key + " " + e.Value));

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                request.extras[key] = value;
                return this;
            }

            public AdRequest Build() => request;
        }
    }

    /// <summary>What a banner and an interstitial share here.</summary>
    public abstract class AdView
    {
        readonly string title;
        protected bool loaded, shown;

        protected AdView(string title) => this.title = title;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Print($"loaded ({request})");
        }

        public void Show()
        {
            shown = true;
            Print("shown");
        }

        public void Destroy()
        {
            loaded = shown = false;
            Print("destroyed");
        }

        protected void Print(string what) => Debug.Log($"AdMob: {title} {what}");
        public override string ToString() => title + (shown ? " shown" : loaded ? " loaded" : "");
    }

    public class BannerView : AdView
    {
        /// <summary>The newest banner, for the host's view.</summary>
        public static BannerView last;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base($"{adSize} banner {adUnitId} at {position}") => last = this;

        public void Hide()
        {
            shown = false;
            Print("hidden");
        }
    }

    /// <summary>Loaded after LoadAd until it is shown.</summary>
    public class InterstitialAd : AdView
    {
        /// <summary>The newest interstitial, for the host.</summary>
        public static InterstitialAd last;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) : base($"interstitial '{adUnitId}'") => last = this;

        public bool IsLoaded() => loaded && !shown;

        /// <summary>The player closes the shown interstitial.</summary>
        public void Close()
        {
            loaded = shown = false;
            Print("closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
