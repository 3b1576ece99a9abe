// Plain stand-in, written for this project, of the Google Mobile Ads API. No ad is fetched or
// shown: LoadAd marks the ad loaded, Show prints which ad unit would show (an interstitial is then
// used up, as it shows only once), Destroy ends it.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly string unit;
        bool loaded;
        public BannerView(string unit, AdSize size, AdPosition position) => this.unit = unit;
        public void LoadAd(AdRequest request) => loaded = true;
        public void Show()
        {
            if (loaded) Console.WriteLine("Ad: banner " + unit);
        }
        public void Destroy() => loaded = false;
    }

    public class InterstitialAd
    {
        readonly string unit;
        bool loaded;
        public InterstitialAd(string unit) => this.unit = unit;
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            Console.WriteLine("Ad: interstitial " + unit);
            loaded = false;
        }
        public void Destroy() => loaded = false;
    }
}
