/*
 * Shows AdMob interstitial and rewarded video ads, with how often interstitials appear driven by
 * Unity Remote Settings. Start initializes the SDK, creates and loads both ad kinds, and reads the
 * remote values, re-reading them whenever Remote Settings update. Game code reports wins and
 * losses through the static counters, then calls the level-win or level-lose show methods, which
 * show an interstitial only when the matching counter is a multiple of the remote rate. Static
 * methods reach the ad objects through the lazily found scene instance, and close or leave events
 * start a fresh load so an ad is ready for the next request.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {

    public static AdsManager _instance;
    //remote setting keys
    public const string UnityRemoteShowIntersitialAfterLevelKey       = "show_ads_after_level_win";
    public const string UnityRemoteShowIntersitialAfterLevelLoseKey   = "show_ads_after_level_lose";
    public const string UnityRemoteShowVideoAdsKey                    = "show_video_ads";

    //ANDROID
    public const string androidAppId          = "YOUR_ANDROID_ADMOB_APP_ID";
    public const string androidIntersitialId  = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public const string androidVideoId        = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
    //IOS
    public const string iosAppId              = "YOUR_IOS_ADMOB_APP_ID";
    public const string iosIntersitialId      = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public const string iosVideoId            = "YOUR_IOS_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Ad ids in use: Start fills appId, RequestInterstitial fills intersitialId and
    /// RequestRewardBasedVideo fills videoId, each from the Android constants.
    /// </summary>
    public static string appId;
    public static string intersitialId;
    public static string videoId;

    /// <summary>
    /// Remote rates: an interstitial shows on every Nth win or loss, and 0, the default when a key
    /// is missing, turns that trigger off.
    /// </summary>
    public static int unityRemoteShowIntersitialAfterLevelWinRate;
    public static int unityRemoteShowIntersitialAfterLevelLoseRate;
    public static bool unityRemoteShowVideoAds;

    /// <summary>
    /// Wins and losses since the last interstitial of that kind; each counter resets to 0 when its
    /// trigger fires and on every Remote Settings refresh.
    /// </summary>
    public static int playerWinsCount;
    public static int playerLosesCount;

    /// <summary>
    /// Static switch checked first by ShowIntersitialAds; false suppresses every interstitial,
    /// including the win and lose triggers.
    /// </summary>
    public static bool isIntersitialAdsEnabled = true;

    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set by the reward event and consumed by the close event, so the scene advances only after a
    /// video that granted its reward.
    /// </summary>
    public static bool isVideoAdsWatchCompleate;
    /// <summary>
    /// Finds the scene's AdsManager on first use and caches it in _instance; the static show
    /// methods go through it, so an AdsManager must exist in the loaded scene.
    /// </summary>
    public static AdsManager instance{
        get{
            if (_instance == null) {
                _instance = FindObjectOfType<AdsManager>();
            }

            return _instance;
        }
    }
    public void Start() {
        appId = androidAppId;
        MobileAds.Initialize(appId);
        RequestInterstitial();

        InitializeVideoAds();

        // Subscribing before ForceUpdate lets refreshed values arrive through
        // InitializeRemoteSettings, while the direct call after it applies the values Remote
        // Settings holds now without waiting for the event.
        UnityEngine.RemoteSettings.Updated += InitializeRemoteSettings;
        RemoteSettings.ForceUpdate();
        InitializeRemoteSettings();
    }

    void InitializeRemoteSettings () {
        // Counters restart on each refresh so a changed rate counts from zero; e.g. with rate 3
        // after a refresh, the third IncreaseWins followed by ShowIntersitialLevelWin shows an ad.
        playerLosesCount = 0;
        playerWinsCount = 0;
        // Missing keys fall back to 0 rates and false for video, which disables those triggers.
        unityRemoteShowIntersitialAfterLevelWinRate = RemoteSettings.GetInt(
            UnityRemoteShowIntersitialAfterLevelKey, 0);

        unityRemoteShowIntersitialAfterLevelLoseRate = RemoteSettings.GetInt(
            UnityRemoteShowIntersitialAfterLevelLoseKey, 0);
        unityRemoteShowVideoAds = RemoteSettings.GetBool(UnityRemoteShowVideoAdsKey, false);
        Debug.Log("winRate: " + unityRemoteShowIntersitialAfterLevelWinRate);
        Debug.Log("loseRate: " + unityRemoteShowIntersitialAfterLevelLoseRate);
        Debug.Log("videoAds:" + unityRemoteShowVideoAds);
    }

    public static void IncreaseWins() {
        playerWinsCount++;
    }

    public static void IncreaseLoses() {
        playerLosesCount++;
    }

    /// <summary>
    /// Creates the single interstitial object and attaches its handlers once; later reloads reuse
    /// it through RequestIntersitial, so handlers are not added again.
    /// </summary>
    void RequestInterstitial()
    {
        intersitialId=androidIntersitialId;
        interstitial = new InterstitialAd (intersitialId);
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        RequestIntersitial ();
    }

    /// <summary>
    /// Loads a new ad into the existing interstitial object with a default request.
    /// </summary>
    void RequestIntersitial(){
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// A rate of 0 returns first, which also keeps the modulo below from dividing by zero. With
    /// rate 2, a win count of 1 is skipped, while 2 gives 2 % 2 == 0, resets the counter and asks
    /// for an ad; a call while the count is still 0 also passes the check.
    /// </summary>
    public static void ShowIntersitialLevelWin(){
        if(unityRemoteShowIntersitialAfterLevelWinRate == 0){
            return;
        }
        if(playerWinsCount%unityRemoteShowIntersitialAfterLevelWinRate == 0){
            playerWinsCount = 0;
            ShowIntersitialAds();
        }
    }

    /// <summary>
    /// Same rule as the win trigger, using the loss counter and the loss rate.
    /// </summary>
    public static void ShowIntersitialLevelLose(){
        if(unityRemoteShowIntersitialAfterLevelLoseRate == 0){
            return;
        }
        if(playerLosesCount%unityRemoteShowIntersitialAfterLevelLoseRate == 0){
            playerLosesCount = 0;
            ShowIntersitialAds();
        }
    }
    /// <summary>
    /// Shows only a loaded ad; otherwise it starts a load and shows nothing on this call, while the
    /// caller's counter reset has already happened.
    /// </summary>
    public static void ShowIntersitialAds(){
        if(!isIntersitialAdsEnabled){
            return;
        }
        if (instance.interstitial.IsLoaded ()) {
            instance.interstitial.Show ();
        } else {
            instance.RequestIntersitial();
        }
    }    

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    /// <summary>
    /// Starts loading the next ad as soon as this one closes, so a later trigger finds one ready.
    /// </summary>
    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        RequestIntersitial();
        print("HandleAdClosed event received");
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        RequestIntersitial();
        print("HandleAdLeavingApplication event received");
    }

    // VIDEO ADS
    #region VIDEO_ADS
    void InitializeVideoAds(){
        // The rewarded video object is the plugin's shared instance; handlers are attached once
        // here, and each load passes the ad unit id with the request.
        rewardBasedVideo                              = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded                   += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad             += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening                  += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted                  += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded                 += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed                   += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication       += HandleRewardBasedVideoLeftApplication;

        RequestRewardBasedVideo();
    }

    void RequestRewardBasedVideo()
    {
        videoId = androidVideoId;
        AdRequest request=new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, videoId);
    }

    //external
    public static void ShowVideoAds(){
        // Same pattern as interstitials: an unloaded video triggers a load and nothing is shown on
        // this call.
        if (instance.rewardBasedVideo.IsLoaded()) {
            instance.rewardBasedVideo.Show();
        } else {
            instance.RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// True only when remote config allows video ads and one is already loaded, so a button bound
    /// to it appears only when Show can run at once.
    /// </summary>
    public static bool GetVideoButtonAvailable(){
        return unityRemoteShowVideoAds && instance.rewardBasedVideo.IsLoaded(); 
    }

    #region VIDEO_ADS_HANDLERS
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: "
                            + args.Message);

    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    /// <summary>
    /// Reloads unconditionally, then advances to the next scene only if the reward handler set the
    /// flag during this viewing, clearing it so a later close without a reward only reloads.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        RequestRewardBasedVideo();

        if(isVideoAdsWatchCompleate){
            ApplicationManager.PlayNextGameScene();
            isVideoAdsWatchCompleate = false;
        }
    }

    /// <summary>
    /// Reports the skip to ApplicationManager at once but leaves the scene change to the close
    /// handler by setting the flag.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        ApplicationManager.OnPlayerSkipLevelForVideoAds();
        isVideoAdsWatchCompleate = true;

        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        RequestRewardBasedVideo();
        print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion //VIDEO_ADS_HANDLERS
    #endregion //VIDEO_ADS
}
