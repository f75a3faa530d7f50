// Stand-in for the IronSource SDK events (not the real IronSource): raised by the stand-in agent, cleared on EngineLoop.Resetting.
using System;
using UnityEngine;

#pragma warning disable CS0414 // events the real SDK may raise but this stand-in never does

public static class IronSourceEvents
{
    /// <summary>
    /// Events with no Raise method below, such as this one, are never fired here; the real SDK
    /// fires them from its native callbacks.
    /// </summary>
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onInterstitialAdRewardedEvent;

    static IronSourceEvents()
    {
        // Every subscriber is dropped whenever EngineLoop.Resetting fires, so handlers added
        // before a reset must be added again; the real SDK keeps its handlers for the life of the
        // app.
        EngineLoop.Resetting += Clear;
    }

    private static void Clear()
    {
        onBannerAdLoadedEvent = null;
        onBannerAdLoadFailedEvent = null;
        onBannerAdClickedEvent = null;
        onBannerAdScreenPresentedEvent = null;
        onBannerAdScreenDismissedEvent = null;
        onBannerAdLeftApplicationEvent = null;
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onRewardedVideoAdClickedEvent = null;
        onInterstitialAdReadyEvent = null;
        onInterstitialAdLoadFailedEvent = null;
        onInterstitialAdShowSucceededEvent = null;
        onInterstitialAdShowFailedEvent = null;
        onInterstitialAdClickedEvent = null;
        onInterstitialAdOpenedEvent = null;
        onInterstitialAdClosedEvent = null;
        onInterstitialAdRewardedEvent = null;
    }

    internal static void RaiseBannerAdLoadFailed(IronSourceError error)
    {
        onBannerAdLoadFailedEvent?.Invoke(error);
    }

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }

    // A rewarded show: opened, rewarded, closed, then no longer available.
    internal static void RaiseRewardedVideoShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
        onRewardedVideoAvailabilityChangedEvent?.Invoke(false);
    }

    internal static void RaiseInterstitialAdReady()
    {
        onInterstitialAdReadyEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdLoadFailed(IronSourceError error)
    {
        onInterstitialAdLoadFailedEvent?.Invoke(error);
    }

    internal static void RaiseInterstitialAdShowFailed(IronSourceError error)
    {
        onInterstitialAdShowFailedEvent?.Invoke(error);
    }

    // An interstitial show: opened, show succeeded, closed.
    internal static void RaiseInterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }
}
