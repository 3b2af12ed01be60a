/*
 * Wraps the Appodeal ad SDK for two kinds of ads: non-skippable video and rewarded video. Awake
 * stores the singleton, loads a settings asset from Resources, reads the Android key and
 * initializes the SDK with both ad types. It then registers this object as the rewarded-video
 * listener. The show methods display an ad if one is loaded; otherwise they re-run Init and show
 * nothing. describtionRewarded decides whether the map scene or the gameboard gets the before and
 * after heart calls. Rewards are only recorded in rewardedValue until GetRewardedValue applies
 * them to the player's hearts.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;


public class AdsManager : MonoBehaviour, IRewardedVideoAdListener
{
    /// <summary>
    /// Set in Awake, so the last AdsManager to wake is the one other scripts reach.
    /// </summary>
    public static AdsManager ins;
    public AdsXLevelsMode adsXLevelsMode;
    public int countOfLevelsToShowAds = 0;
    
    /// <summary>
    /// Set only by ShowVideoAdsForCountOfLevels; cleared on close and when a rewarded video is
    /// asked for. While it is true, the rewarded callbacks grant nothing.
    /// </summary>
    bool isNonSkipableVideo = false;

    AdsSettingsAppodeal adsSettingsAppodeal;
    public AdsMode adsMode;
    /// <summary>
    /// Only the Android id from the settings asset is read, and Init passes it to Appodeal on every
    /// call.
    /// </summary>
    private string key = string.Empty;
    /// <summary>
    /// Set by ShowREWARDED_VIDEO. "ButtonRewardedMapScene" routes callbacks to UIMapController and
    /// "ButtonRewardedMapGameboard" routes them to LevelLauncher. Any other value routes nowhere.
    /// </summary>
    string describtionRewarded = string.Empty;
    [HideInInspector]
    public int rewardedValue = 0;
    public enum AdsMode
    {
        Test,
        Live
    }
    public enum AdsXLevelsMode
    {
        On,
        Off
    }
    private void Awake()
    {
        ins = this;
        // If the asset is missing, Load returns null and the next line throws
        // NullReferenceException.
        adsSettingsAppodeal = (AdsSettingsAppodeal)Resources.Load("AdsSettings/AdsSettingsAppodeal");
        key = adsSettingsAppodeal.currentAndroidId;
        Init();

    }

    /// <summary>
    /// Also serves as the retry path when no ad is loaded, so it may run many times; each run calls
    /// initialize and registers the callbacks again.
    /// </summary>
    void Init()
    {
        Appodeal.disableLocationPermissionCheck();

        if (adsMode == AdsMode.Test)
        {
            Appodeal.setTesting(true);
        }

        // The two ad types are bit flags, combined with OR so one call enables both.
        Appodeal.initialize(key, Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO);

        // After this, the SDK calls the onRewardedVideo methods below on this instance.
        Appodeal.setRewardedVideoCallbacks(this);
    }
    public void ShowVideoAdsForCountOfLevels()
    {
        if(adsXLevelsMode == AdsXLevelsMode.On)
        {
            // Set before showing, so the rewarded callbacks fired for this ad return early.
            isNonSkipableVideo = true;
            ShowNON_SKIPPABLE_VIDEO();
        }
    }
    public void ShowNON_SKIPPABLE_VIDEO()
    {

        if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
        {
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
        }
        else
        {
            // Nothing is shown here. If the flag was set by ShowVideoAdsForCountOfLevels, it stays
            // true until a close or a later ShowREWARDED_VIDEO clears it.
            Init();
        }
    }

    public void ShowREWARDED_VIDEO(string desc)
    {
        describtionRewarded = desc;
        // Clears any flag left from a non-skippable request that never showed, so this rewarded ad
        // can still pay out.
        isNonSkipableVideo = false;
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {
            Init();
        }

    }

    public void onRewardedVideoFailedToLoad()
    {
        print("onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoShown()
    {
        print("onRewardedVideoShown");

        if (isNonSkipableVideo)
            return;

        // When the ad appears, the matching screen gets its "before" call with false.
        switch (describtionRewarded)
        {
            case "ButtonRewardedMapScene":
                UIMapController.ins.ClickOnBeforeRewardedVideoHeartFromAds(false);
                break;

            case "ButtonRewardedMapGameboard":
                LevelLauncher.ins.ClickOnBeforeRewardedVideoHeartFromAds(false);
                break;

        }
    }

    public void onRewardedVideoLoaded()
    {
        print("onRewardedVideoLoaded");
    }
    public void onRewardedVideoFinished(int amount, string name)
    {
        if (isNonSkipableVideo)
            return;

        // Only records the reward; hearts change when GetRewardedValue runs.
        rewardedValue = 1;
    }

    public void onRewardedVideoClosed(bool finished)
    {
        // Closing a non-skippable ad only resets the flag and leaves describtionRewarded as it
        // was.
        if (isNonSkipableVideo)
        {
            isNonSkipableVideo = false;
            return;
        }

        if (finished)
        {
            switch (describtionRewarded)
            {
                case "ButtonRewardedMapScene":
                    UIMapController.ins.ClickOnAfterRewardedVideoHeart(true); 
                    break;

                case "ButtonRewardedMapGameboard":
                    LevelLauncher.ins.ClickOnAfterRewardedVideoHeart(true);
                    break;
            }
        }
        else
        {
            // An unfinished view always cancels through UIMapController, whatever the tag,
            // including for the gameboard.
            UIMapController.ins.CancelVideoRewarded();
        }
        // Cleared so that callbacks arriving without a new ShowREWARDED_VIDEO route nowhere.
        describtionRewarded = string.Empty;

    }

    /// <summary>
    /// Adds rewardedValue hearts (1 after a finished video) and then saves the local file.
    /// </summary>
    public void GetRewardedValue()
    {
        PlayerInfoManager.ins.UpdateHeart(rewardedValue, "RewardedVideo");
        PlayerInfoManager.ins.SaveLocalFile();
    }
    /// <summary>
    /// Fakes a completed rewarded view without the SDK. It sets the reward and calls the before and
    /// after handlers in the same order as a real shown-then-closed sequence.
    /// </summary>
    public void Help()
    {
        rewardedValue = 1;
        switch (describtionRewarded)
        {
            case "ButtonRewardedMapScene":
                UIMapController.ins.ClickOnBeforeRewardedVideoHeartFromAds(false);
                UIMapController.ins.ClickOnAfterRewardedVideoHeart(true);
                break;

            case "ButtonRewardedMapGameboard":
                LevelLauncher.ins.ClickOnBeforeRewardedVideoHeartFromAds(false);
                LevelLauncher.ins.ClickOnAfterRewardedVideoHeart(true);
                break;
        }
    }
}
