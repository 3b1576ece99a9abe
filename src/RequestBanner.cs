using UnityEngine;
using GoogleMobileAds.Api;

public class RequestBanner : MonoBehaviour
{
    private BannerView bannerView;
    private InterstitialAd interstitial;

    // Start is called before the first frame update
    void Start()
    {
        // Both ads are requested at start, and ShowVideo requests the next interstitial; OnDestroy
        // calls Destroy on both fields, so it relies on these two calls having set them.
        RequestBan();
        RequestInter();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnDestroy() 
    {
        this.bannerView.Destroy();
        this.interstitial.Destroy();
    }


    void RequestBan()
    {
        string adUnitId = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";


        this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        this.bannerView.LoadAd(request);
        this.bannerView.Show();
    }


    void RequestInter()
    {
        string adUnitId = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";

        this.interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }

    public void ShowVideo()
    {
        // The show is skipped while the ad is still loading or failed to load, so a call may do
        // nothing.
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            // An interstitial is shown only once, so the next one is loaded now.
            RequestInter();
        }
    }
}
