// Stand-in for the IronSource SDK (not the real IronSource): no ad network; loads fail with no fill, only tests make ads available.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; private set; }

    static IronSource()
    {
        Agent = new IronSource();
        EngineLoop.Resetting += () => Agent = new IronSource();
    }

    private bool rewardedAvailable, interstitialReady;

    // Read-only state for tests.
    public bool InitCalled { get; private set; }
    public bool? Consent { get; private set; }
    public int BannerLoadCount { get; private set; }
    public int InterstitialLoadCount { get; private set; }
    public bool BannerHidden { get; private set; }

    /// <summary>
    /// Gives fixed text here; the SDK reports its plugin's version.
    /// </summary>
    public static string unityVersion()
    {
        return "stand-in";
    }

    private static void Log(string call)
    {
        Debug.Log("IronSource.Agent." + call);
    }

    public string getAdvertiserId()
    {
        Log("getAdvertiserId");
        // Always empty here, whereas the SDK returns the device's advertising id.
        return string.Empty;
    }

    public void validateIntegration()
    {
        // Only logs the call; the SDK checks and reports its adapter integration.
        Log("validateIntegration");
    }

    public void init(string appKey, params string[] adUnits)
    {
        Log("init: " + appKey + ", " + string.Join(",", adUnits));
        // Only records the call; the SDK starts its ad units for the app key.
        InitCalled = true;
    }

    public void setConsent(bool consent)
    {
        Log("setConsent: " + consent);
        Consent = consent;
    }

    public void onApplicationPause(bool isPaused)
    {
        Log("onApplicationPause: " + isPaused);
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Log("loadBanner: " + size + ", " + position);
        BannerLoadCount++;
        // Every banner load fails here with 509 "No fill", whereas the SDK requests a banner from
        // its network.
        IronSourceEvents.RaiseBannerAdLoadFailed(new IronSourceError(509, "No fill"));
    }

    public void hideBanner()
    {
        Log("hideBanner");
        BannerHidden = true;
    }

    public bool isRewardedVideoAvailable()
    {
        Log("isRewardedVideoAvailable: " + rewardedAvailable);
        return rewardedAvailable;
    }

    public void showRewardedVideo(string placementName)
    {
        Log("showRewardedVideo: " + placementName);
        if (!rewardedAvailable)
        {
            IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError(509, "No ads to show"));
            return;
        }
        rewardedAvailable = false;
        IronSourceEvents.RaiseRewardedVideoShown(new IronSourcePlacement(placementName, "Reward", 1));
    }

    public void loadInterstitial()
    {
        Log("loadInterstitial");
        InterstitialLoadCount++;
        if (interstitialReady)
        {
            IronSourceEvents.RaiseInterstitialAdReady();
        }
        else
        {
            IronSourceEvents.RaiseInterstitialAdLoadFailed(new IronSourceError(509, "No fill"));
        }
    }

    public bool isInterstitialReady()
    {
        Log("isInterstitialReady: " + interstitialReady);
        return interstitialReady;
    }

    public void showInterstitial(string placementName)
    {
        Log("showInterstitial: " + placementName);
        if (!interstitialReady)
        {
            IronSourceEvents.RaiseInterstitialAdShowFailed(new IronSourceError(509, "No ads to show"));
            return;
        }
        interstitialReady = false;
        IronSourceEvents.RaiseInterstitialShown();
    }

    // Test-only: the network gets (or loses) a rewarded video; raises the availability event on a change.
    public void SetRewardedVideoAvailable(bool available)
    {
        Log("SetRewardedVideoAvailable: " + available);
        if (available != rewardedAvailable)
        {
            rewardedAvailable = available;
            IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(available);
        }
    }

    // Test-only: an interstitial is loaded (or gone); becoming ready raises the ready event.
    public void SetInterstitialReady(bool ready)
    {
        Log("SetInterstitialReady: " + ready);
        bool changed = ready != interstitialReady;
        interstitialReady = ready;
        if (changed && ready)
        {
            IronSourceEvents.RaiseInterstitialAdReady();
        }
    }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public int getCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }
}

public class IronSourcePlacement
{
    private readonly string placementName, rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public int getRewardAmount()
    {
        return rewardAmount;
    }

    public string getRewardName()
    {
        return rewardName;
    }

    public override string ToString()
    {
        return placementName + ": " + rewardAmount + " " + rewardName;
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");

    private readonly string description;

    private IronSourceBannerSize(string description)
    {
        this.description = description;
    }

    public override string ToString()
    {
        return description;
    }
}

public enum IronSourceBannerPosition
{
    BOTTOM = 2
}
