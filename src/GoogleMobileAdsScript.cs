/*
 * Drives Google Mobile Ads interstitial and rewarded video ads for the game and stays alive across
 * scene loads. Start initializes the SDK, then starts loading one interstitial and the rewarded
 * video. The show methods display an ad only when it has loaded, and otherwise request a new load.
 * Each close handler reports to the game through a callback and loads the next ad at once.
 * IsGetReward carries state from the rewarded event to the closed event, so the close callback
 * learns whether a reward was earned.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using belvolor.LogSystem;

public class GoogleMobileAdsScript : MonoBehaviour
{
    private InterstitialAd interstitial;
    /// <summary>
    /// Invoked from HandleOnAdClosed only when set; null means the close is not reported.
    /// </summary>
    public Action InterstitialAdsCloseAction = null;
    /// <summary>
    /// Receives true only when OnAdRewarded fired during that viewing; HandleRewardBasedVideoClosed
    /// calls it without a null check, so it needs to be set before any rewarded ad closes.
    /// </summary>
    public Action<bool> RewardAdsCloseAction = null;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set by the rewarded handler, then read and cleared by the closed handler, so each viewing
    /// starts at false.
    /// </summary>
    private bool IsGetReward = false;

    void Start()
    {
        // Keeps this component, its ad objects and their event subscriptions across scene changes.
        DontDestroyOnLoad(this);
        string appId = "YOUR_ADMOB_APP_ID";
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
        // Both loads start at launch, so an ad may already be ready the first time one is shown.
        this.RequestInterstitial();
        this.InitRewardAd();
    }
    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public bool ShowInterstitialAds()
    {

        // Returns false at once when nothing is loaded, and a new load starts; the caller carries
        // on without an ad.
        if (interstitial.IsLoaded())
        {
            belvolor.LogSystem.LogManager.OnLog("ShowAds  记载完成 ");
            interstitial.Show();
            return true;
        }
        else
        {
            belvolor.LogSystem.LogManager.OnLog("ShowAds 未加载完成");
            this.RequestInterstitial();
            return false;
        }
    }

    /// <summary>
    /// 奖励广告是否已经加载
    /// </summary>
    public bool RewardAdIsLoaded()
    {
       // rewardBasedVideo is assigned in InitRewardAd, so calling this before Start has run throws
       // NullReferenceException.
       return this.rewardBasedVideo.IsLoaded();
    }
    /// <summary>
    /// 显示奖励广告
    /// </summary>
    public void ShowRewardAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            // Nothing is shown and RewardAdsCloseAction is not called, so the caller gets no
            // signal and has to try again later.
            RequestRewardBasedVideo();
        }
    }

    public void InitRewardAd()
    {
        // Each call adds another copy of every handler to the same shared instance, so a second
        // call would run each handler twice per event.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        RequestRewardBasedVideo();

    }

    public void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        LogManager.OnLog("HandleRewardBasedVideoLoaded event received");
        
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        LogManager.OnLog(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        LogManager.OnLog("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        LogManager.OnLog("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Runs before IsGetReward is cleared, so the callback sees whether this viewing was
        // rewarded; the reset follows the new load request.
        RewardAdsCloseAction(IsGetReward);
        RequestRewardBasedVideo();
        IsGetReward = false;
        LogManager.OnLog("HandleRewardBasedVideoClosed");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        // Only records the reward; the game hears of it when the ad closes.
        IsGetReward = true;
        LogManager.OnLog(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        LogManager.OnLog("HandleRewardBasedVideoLeftApplication event received");
    }

    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // An InterstitialAd object holds one ad, so each request builds a new one and destroys the
        // previous one first.
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }
        this.interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += this.HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += this.HandleOnAdOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += this.HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

        // The ad unit was already given to the constructor, so LoadAd takes only the request,
        // unlike the rewarded video.
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        this.interstitial.LoadAd(request);

    }
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        LogManager.OnLog("广告加载完成");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        LogManager.OnLog(
            "HandleFailedToReceiveAd event received with message: "
                                + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        LogManager.OnLog(
           "显示广告");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        LogManager.OnLog("关闭广告");
        if (InterstitialAdsCloseAction != null)
        {
            InterstitialAdsCloseAction();
        }
        // Loads a replacement so a later ShowInterstitialAds call finds a fresh ad.
        this.RequestInterstitial();
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        // Uses Unity's print, so unlike the other handlers this message skips the LogManager
        // buffer and never reaches the log file.
        print("OnAdOpened在用户点击打开另一个应用程序（例如Google Play商店）后，在当前应用程序背景下调用此方法");
    }


}
