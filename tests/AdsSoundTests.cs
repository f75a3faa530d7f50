/*
 * Exercises the ad manager, the consent box and the sound pool through the TestGame helpers,
 * reading results from exact-line counts in TestGame.Log and from the IronSource agent's counters
 * and flags. Each test starts a new game, takes the UPSDKMgr or UISoundHandler singleton and calls
 * it directly. TestGame.Wait moves time forward so retry budgets, the interstitial minimum time
 * and interval, and clip lengths can be traced. PlayerPrefs is state shared across calls: setting
 * the no-ads product key midway switches later ad calls off.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsSoundTests
{
    /// <summary>
    /// Counts exact matches only, so each assertion pins one specific call or event line, and a
    /// line with extra text is not counted.
    /// </summary>
    static int Logged(string line)
    {
        return TestGame.Log.Count(l => l == line);
    }

    [Fact]
    public void ConsentBoxStoresTheAnswerAndStartsTheSdks()
    {
        // A first start asks before the SDKs start; the answer is stored and not asked again.
        string data = TestGame.Start(null, false);
        Assert.Equal("We use your data to show you personalised ads. Do you agree?", TestGame.TextOf("UI_Yesno", "Txt_content"));
        Assert.False(IronSource.Agent.InitCalled);
        TestGame.Click("Btn_On");
        Assert.True(IronSource.Agent.Consent);
        Assert.True(IronSource.Agent.InitCalled);
        Assert.Equal(1, Logged("Mintegral.setUserPrivateInfoType: authority_all_info, ON"));
        // A restart on the same data path shows no box yet still initialises the SDK, which holds
        // only if the answer was persisted.
        TestGame.Start(data);
        Assert.Null(UISystem.GetSingleton().getWidgetByKey<UIYesNo>("UI_Yesno"));
        Assert.True(IronSource.Agent.InitCalled);
        data = TestGame.Start(null, false);
        TestGame.Click("Btn_OFF");
        Assert.False(IronSource.Agent.Consent);
        // GetInt's default of 1 makes the 0 prove the refusal was written and not merely absent;
        // the restart then shows that a stored refusal also skips the box while the SDK still
        // starts.
        Assert.Equal(0, PlayerPrefs.GetInt("GDPR_SET", 1));
        TestGame.Start(data);
        Assert.Null(UISystem.GetSingleton().getWidgetByKey<UIYesNo>("UI_Yesno"));
        Assert.True(IronSource.Agent.InitCalled);
    }

    [Fact]
    public void BannerRetriesThreeTimesAndStaysOffWithNoAds()
    {
        TestGame.Start();
        UPSDKMgr ads = UPSDKMgr.GetSingleton();
        ads.ShowBannerAd();
        // No banner ever loads here, so one call makes four load attempts: the first request and
        // three retries.
        Assert.Equal(4, IronSource.Agent.BannerLoadCount);
        // Without a loaded banner the retry budget is not given back.
        ads.ShowBannerAd();
        // The second call adds a single attempt, 4 + 1 = 5, since the spent retries are not given
        // back.
        Assert.Equal(5, IronSource.Agent.BannerLoadCount);
        // With the no-ads product key set, ShowBannerAd makes no load at all and the count stays
        // 5.
        PlayerPrefs.SetInt(IAPObserver.kProductIDNonConsumable, 1);
        ads.ShowBannerAd();
        Assert.Equal(5, IronSource.Agent.BannerLoadCount);
    }

    [Fact]
    public void InterstitialShowsOnlyWhenReadyAfterMinTimeAndInterval()
    {
        TestGame.Start();
        UPSDKMgr ads = UPSDKMgr.GetSingleton();
        int done = 0;
        Action show = () => ads.ShowInterstitialAd("Continue", "Click", "Shown", () => done++);
        Func<int> shows = () => Logged("IronSource.Agent.showInterstitial: bump_int_continue_And");
        Assert.Equal(4, IronSource.Agent.InterstitialLoadCount);
        // Not ready yet: nothing is shown but the callback still runs (done = 1).
        show();
        IronSource.Agent.SetInterstitialReady(true);
        // Ready, but 45 s after start is still under the bundled INTER_MIN_TIME of 60, so this
        // call shows nothing.
        TestGame.Wait(45);
        show();
        Assert.Equal(0, shows());
        // At 45 + 15 = 60 s the minimum time is reached and the ad is shown.
        TestGame.Wait(15);
        show();
        Assert.Equal(1, shows());
        // Three calls and one show: the callback runs for each call, shown or not, while the Shown
        // event name is logged only on a real show.
        Assert.Equal(3, done);
        Assert.Equal(1, Logged("Event: Shown"));
        IronSource.Agent.SetInterstitialReady(true);
        // Ready again right after a show, but the interval since that show blocks it; 30 s later
        // the next call shows.
        show();
        Assert.Equal(1, shows());
        TestGame.Wait(30);
        show();
        Assert.Equal(2, shows());
        IronSource.Agent.SetInterstitialReady(true);
        TestGame.Wait(30);
        // Ready and past the interval, yet the no-ads key now stops the show; done reaches 6 from
        // six calls.
        PlayerPrefs.SetInt(IAPObserver.kProductIDNonConsumable, 1);
        show();
        Assert.Equal(2, shows());
        Assert.Equal(6, done);
        // An unknown interstitial placement returns without running the callback.
        ads.ShowInterstitialAd("Nowhere", "", "", () => done++);
        Assert.Equal(6, done);
    }

    [Fact]
    public void RewardCallbackOnlyWhenRewardedBeforeClose()
    {
        TestGame.Start();
        UPSDKMgr ads = UPSDKMgr.GetSingleton();
        int done = 0, atEarlyClose = -1;
        bool canShow = false;
        // No rewarded video is available yet, so the callback runs at once and no show is logged
        // (done = 1).
        ads.showRewardAd("Relive", "Fb", () => done++);
        Assert.Equal(1, done);
        GameEngine.GetSingleton().Subscribe(EventId.RewardCanShow, e => canShow = true);
        IronSource.Agent.SetRewardedVideoAvailable(true);
        Assert.True(canShow);
        // Now available: the video is shown and the reward arrives before close, so the callback
        // runs once (done = 2).
        ads.showRewardAd("Relive", "Fb", () => done++);
        Assert.Equal(2, done);
        Assert.Equal(1, Logged("IronSource.Agent.showRewardedVideo: bump_rv_relive_And"));
        // A close that comes before the reward calls nothing.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += () =>
        {
            ads.gameObject.SendMessage("RewardedVideoAdClosedEvent");
            // Read right after the forced close: still 2, so the early close ran no callback.
            atEarlyClose = done;
        };
        IronSource.Agent.SetRewardedVideoAvailable(true);
        ads.showRewardAd("Relive", "Fb", () => done++);
        Assert.Equal(2, atEarlyClose);
        // Unlike interstitials, an unknown reward placement runs the callback at once: 2 + 1 = 3,
        // which also shows the interrupted show never paid out.
        ads.showRewardAd("Nowhere", "Fb", () => done++);
        Assert.Equal(3, done);
    }

    [Fact]
    public void NativeAdLoadsRetriesAndRegistersItsView()
    {
        TestGame.Start();
        UPSDKMgr ads = UPSDKMgr.GetSingleton();
        string request = "Mintegral.requestNativeAd: YOUR_NATIVE_AD_UNIT_ID";
        string loaded = null;
        GameEngine.GetSingleton().Subscribe(EventId.MtgNativeLoaded, e => (loaded = ((CmdEvent.MtgNativeLoadedArgs)e.Args).Content) != null);
        // Four no-fill failures give four requests: the load plus three retries, with the fourth
        // failure not retried.
        ads.LoadNativeAd();
        for (int i = 0; i < 4; i++)
        {
            ads.onNativeFailedEvent("no fill");
        }
        Assert.Equal(4, Logged(request));
        // A new explicit load requests again and its failure is retried once: 4 + 1 + 1 = 6.
        ads.LoadNativeAd();
        ads.onNativeFailedEvent("no fill");
        Assert.Equal(6, Logged(request));
        ads.onNativeLoadedEvent("{\"index\":2}");
        Assert.Equal("{\"index\":2}", loaded);
        // No campaign is set yet, so this registers nothing.
        ads.RegisterUIView(new Rect(1.7f, 2, 30, 40));
        ads.campaignForCurrentAdView = new MTGCampaign { index = 2 };
        // The 0.5-wide rect registers nothing, and the one registration that is logged writes x =
        // 1.7 as 1.
        ads.RegisterUIView(new Rect(1.7f, 2, 0.5f, 40));
        ads.RegisterUIView(new Rect(1.7f, 2, 30, 40));
        ads.UnRegisterUIView();
        Assert.Single(TestGame.Log, l => l.StartsWith("Mintegral.registerViewNativeAd"));
        Assert.Equal(1, Logged("Mintegral.registerViewNativeAd: YOUR_NATIVE_AD_UNIT_ID, 1, 2, 30, 40, 2"));
        Assert.Equal(1, Logged("Mintegral.unRegisterViewNativeAd: YOUR_NATIVE_AD_UNIT_ID, 2"));
    }

    [Fact]
    public void SoundsPlayThroughThePool()
    {
        TestGame.Start();
        UISoundHandler sound = UISoundHandler.GetSingleton();
        AudioSourceManager pool = sound.GetComponent<AudioSourceManager>();
        AudioSource first = sound.playSound("UIAudios/BtnSnd");
        float length = first.clip.length;
        Assert.True(first.isPlaying);
        // While the first source still plays, a second request gets another source.
        Assert.NotSame(first, sound.playSound("UIAudios/BtnSnd"));
        TestGame.Wait(length);
        // After one clip length both sources are free: the lowercase path still loads, and a
        // finished source is reused, as the component count stays 2.
        Assert.True(sound.playSound("uiaudios/LevelUp").isPlaying);
        Assert.Equal(2, sound.gameObject.GetComponents<AudioSource>().Length);
        // Only the _1 name stops anything in this state; _0 and an unknown name return false.
        Assert.False(pool.stop(pool.othername + "_0"));
        Assert.True(pool.stop(pool.othername + "_1"));
        Assert.False(pool.stop("nothing"));
        // A looping play still runs after a full clip length, until StopAllSound.
        AudioSource loop = sound.playSound("UIAudios/BtnSnd", null, true);
        TestGame.Wait(length);
        sound.StopAllSound();
        Assert.False(loop.isPlaying);
        // Toggling sound off makes playSound return null; toggling back stores SOUND_TOGGLE as 1.
        AudioSourceManager.ToggleSound();
        Assert.Null(sound.playSound("UIAudios/BtnSnd"));
        AudioSourceManager.ToggleSound();
        Assert.Equal(1, PlayerPrefs.GetInt("SOUND_TOGGLE"));
        Assert.Equal(1, Logged("----------- PlaySound:OnButtonClick"));
        // A GameSound pref of 0 also mutes; it is set back to 1 for the button checks.
        PlayerPrefs.SetInt("GameSound", 0);
        Assert.Null(sound.playSound("UIAudios/BtnSnd"));
        PlayerPrefs.SetInt("GameSound", 1);
        // ButtonSoundHandler: an empty key plays the common click sound.
        Button common = new GameObject("Common").AddComponent<Button>();
        Button special = new GameObject("Special").AddComponent<Button>();
        // The third entry has no button and no key and must not break the handler's setup.
        new GameObject("Sounds").AddComponent<ButtonSoundHandler>().OnClickHandleList = new[]
        {
            new MapButtonNameToSoundKey { button = common, soundKey = "" },
            new MapButtonNameToSoundKey { button = special, soundKey = "uiaudios/LevelUp" },
            new MapButtonNameToSoundKey()
        };
        // One frame lets the handler hook up its buttons; the log is cleared so only the two
        // clicks are counted.
        EngineLoop.RunFrames(1);
        TestGame.Log.Clear();
        TestGame.Click("Common");
        TestGame.Click("Special");
        Assert.Equal(1, Logged("----------- PlaySound:UIAudios/BtnSnd"));
        Assert.Equal(1, Logged("----------- PlaySound:uiaudios/LevelUp"));
    }
}
