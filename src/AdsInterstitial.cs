/*
 * Shows Google Mobile Ads interstitials with a cooldown between them, through a static Instance
 * set in Awake. Start initializes the SDK and loads the first ad. After that, each load, failure,
 * close or leave-application event either marks the ad ready or calls RequestAds again, so a fresh
 * ad is kept loading. ShowADS only acts while canShowAds is true and then clears it. Update counts
 * down minutesDelay minutes before allowing the next show.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsInterstitial : MonoBehaviour { 

    public static AdsInterstitial Instance;

    public string appId;
    public string adUnitId;

    InterstitialAd interstitial;
    AdRequest request;
    public bool AdsReady;
    bool ShowAdsWhenReady;
    public bool canShowAds;

    /// <summary>
    /// timer holds the full cooldown in seconds, and timerManipulate is the running countdown that
    /// gets reset to it.
    /// </summary>
    float timer;
    float timerManipulate;
    public float minutesDelay = 3;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        canShowAds = true;
        MobileAds.Initialize(appId);
        RequestAds();
        // Keeps the device screen from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Minutes become seconds, so the default of 3 gives a 180-second cooldown.
        timer = minutesDelay * 60;
        timerManipulate = timer;
    }

    public void RequestAds()
    {
        // Stays false until HandleOnAdLoaded fires for the new ad, so ShowADS never calls Show on
        // an ad still loading.
        AdsReady = false;
        // The previous ad object is released before being replaced.
        if (interstitial != null)
            interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitId);

        // RequestAds calls this right after creating each new InterstitialAd, so every instance
        // gets exactly one subscription per handler.
        InitializeCallback();

        request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void InitializeCallback()
    {
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    public void ShowADS()
    {
        if (canShowAds == true)
        {
            if (AdsReady == true)
            {
                interstitial.Show();
            }
            else
            {
                RequestAds();
            }
            // The cooldown starts whether an ad was shown or only a new load was started.
            canShowAds = false;
        }
        else
        {

        }
    }

    private void Update()
    {
        if(canShowAds == false)
        {
            // The countdown runs until the value goes below zero; on that frame it resets to the
            // full cooldown and showing is allowed again.
            if(timerManipulate >= 0)
            {
                timerManipulate -= Time.deltaTime;

            }else
            {
                timerManipulate = timer;
                canShowAds = true;
            }
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        AdsReady = true;
        if (ShowAdsWhenReady == true)
        {
            ShowAdsWhenReady = false;
            interstitial.Show();
        }
    }

    /// <summary>
    /// Failure, closing and leaving the app all request a new ad, so another is loading for the
    /// next ShowADS.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RequestAds();
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        RequestAds();
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        RequestAds();
    }
}
