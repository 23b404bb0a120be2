/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video objects behind a static
 * instance that other scripts call. Start publishes the instance, takes the shared rewarded-video
 * object and requests an ad. It then initializes the SDK, builds the banner and interstitial, and
 * wires the event handlers. Failed loads are retried from those handlers, and rewarAdReady tracks
 * whether the last rewarded load succeeded. A completed rewarded video advances the saved level in
 * GameManager, saves, and returns to the main menu.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// A negative execution order runs this Start before default-order scripts starting in the same
/// frame, so instance and bannerView exist when GameManager.Start calls ShowBanner.
/// </summary>
[DefaultExecutionOrder(-1)]
public class AdManager : MonoBehaviour {

    public static AdManager instance;

    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    private string appId = "YOUR_ADMOB_APP_ID";

    private string bannerId = "YOUR_BANNER_AD_UNIT_ID";
    private string interstialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    private static string rewardId = "YOUR_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Starts true, turns false when a rewarded load fails and true again when one loads;
    /// ButtonManager offers the skip button only while it is true.
    /// </summary>
    public bool rewarAdReady = true;

    // Use this for initialization
    void Awake()
    {
        
    }

    void Start()
    {
        instance = this;

        //Initialize Reward Ad
        this.rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        LoadRewardAd();

        initAdmob();

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += onRewardAdLoaded; 
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += onRewardedVideoEvent;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        //Called when the ad failes to load
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleBannerNotLoaded;
        // Both failure handlers immediately issue a new request, so a failing banner or
        // interstitial keeps being requested until one loads.
        interstitial.OnAdFailedToLoad += HandleInterstialNotLoaded;
    }

    void initAdmob()
    {
        MobileAds.Initialize(appId);

        bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        
        interstitial = new InterstitialAd(interstialId);
    }

    // Update is called once per frame
    void Update () {
     
    }

    public void LoadInterstialAd()
    {
        if (!interstitial.IsLoaded())
        {
            AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
            this.interstitial.LoadAd(request);
        }
    }

    public void ShowBanner()
    {
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        this.bannerView.LoadAd(request);
    }

    public void ShowVideoAd()
    {
        if(interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // With no interstitial ready, the counter is set to 7, which makes GameManager.Update
            // call LoadInterstialAd on every frame while it stays 7.
            GameManager.instance.intestialAdCounter = 7;
        }
    }

    public void ShowRewarAd()
    {
        if(rewardBasedVideo.IsLoaded())
            rewardBasedVideo.Show();
    }

	public void LoadRewardAd()
    {
        // Skipping the request when an ad is already loaded lets the close and failure handlers
        // and ButtonManager call this freely.
        if (!rewardBasedVideo.IsLoaded())
        {
            AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
            rewardBasedVideo.LoadAd(request, rewardId);
        }
    }

    /// <summary>
    /// Pays out a level skip: with lastPlayedLevel 4, zero time and score entries for level 5 are
    /// added if absent, lastPlayedLevel becomes 5, the data is saved and the menu loads after
    /// GameManager's delay.
    /// </summary>
    void onRewardedVideoEvent(object sender, EventArgs args)
    {
        int nextLevel = GameManager.instance.playerInfo.lastPlayedLevel + 1;
        if (!GameManager.instance.playerInfo.levelTimes.ContainsKey(nextLevel))
            GameManager.instance.playerInfo.levelTimes.Add(nextLevel, 0);
        if (!GameManager.instance.playerInfo.levelScores.ContainsKey(nextLevel))
            GameManager.instance.playerInfo.levelScores.Add(nextLevel, 0);

        GameManager.instance.playerInfo.lastPlayedLevel++;
        GameManager.instance.Save();
        GameManager.instance.LoadMainMenu();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Clearing the flag hides the skip button on the next menu load until onRewardAdLoaded
        // sets it again.
        rewarAdReady = false;

        if(!(rewardBasedVideo.IsLoaded()))
        {
            this.LoadRewardAd();
        }
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Requesting the next video on close keeps one ready for the following skip.
        if (!(rewardBasedVideo.IsLoaded()))
        {
            this.LoadRewardAd();
        }
    }

    public void HandleBannerNotLoaded(object sender, EventArgs args)
    {
        this.ShowBanner();
    }

    public void HandleInterstialNotLoaded(object sender, EventArgs args)
    {
        if (!interstitial.IsLoaded())
        {
            this.LoadInterstialAd();
        }
    }

    public void onRewardAdLoaded(object sender, EventArgs args)
    {
        rewarAdReady = true;
    }
}
