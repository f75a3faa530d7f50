/*
 * Plays whole runs through the UI and the event bus: helpers click buttons, send numbered events
 * with TestGame.Send and advance time with TestGame.Wait. They then read the widget stack, HUD
 * children, the user profile and TestGame.Log. StartWith writes a user.bin profile before
 * starting, so experience and best score begin at chosen values. The events -59000 and -59001
 * carry a level result and points, and the UI_LevelInfo HUD and GameSceneMgr react to them. The
 * camera helpers rebuild where the camera must look from the map's GameLevel rect or from the
 * player.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jalvotia;
using UnityEngine;
using Xunit;

public class GameFlowTests
{
    const string Hud = "UI_LevelInfo";

    static UserInfo User => GameUser.GetSingleton().UserInfo;
    static GameSceneMgr Scene => GameSceneMgr.GetSingleton();
    /// <summary>
    /// Looked up on each use from the current map, so it follows map swaps.
    /// </summary>
    static PlayerCube Player => Scene.CrtMap.transform.Find("Player").GetComponent<PlayerCube>();

    // Starts on a saved profile (a returning player); dataPath keeps the PlayerPrefs of an earlier run.
    static string StartWith(uint exp, long best = 0, string dataPath = null)
    {
        // Reset gives the data path, a new one when null; writing user.bin before Start makes the
        // start load this profile.
        string path = TestGame.Reset(dataPath);
        Directory.CreateDirectory(path);
        ProtobufHelper.SerializeToFile(Path.Combine(path, "user.bin"), new UserInfo { Exp = exp, HighestScore = best });
        return TestGame.Start(path);
    }

    static void Play()
    {
        TestGame.Click("Btn_Start");
        // One second covers the delay after Btn_Start before the player is enabled.
        TestGame.Wait(1);
    }

    static void Result(bool win)
    {
        // The game handles these at once, so assertions can follow the call directly.
        TestGame.Send(-59000, new CmdEvent.GameResultArgs { Result = win });
    }

    static void Score(int score)
    {
        TestGame.Send(-59001, new CmdEvent.GameScoreArgs { Score = score });
    }

    static bool Active(string widget, string child)
    {
        return TestGame.Child(widget, child).activeSelf;
    }

    static bool Slot(string cell, string part)
    {
        // Each level cell is an IUIWidget whose Child map holds parts such as Pass and Now.
        return TestGame.Child(Hud, cell).GetComponent<IUIWidget>().Child[part].activeSelf;
    }

    static string[] Stack()
    {
        // Names in list order; a newly opened popup comes last.
        return UISystem.GetSingleton().WidgetList.Select(w => w.Name).ToArray();
    }

    static int Count(string text)
    {
        // Substring match, unlike the exact match of AdsSoundTests.Logged.
        return TestGame.Log.Count(l => l.Contains(text));
    }

    // The camera looks at the map's centre from CamDis away.
    static void AssertCameraOver(GameObject map)
    {
        Rect r = map.GetComponent<GameLevel>().Rect;
        // The rect centre is scaled by 0.707 and turned 45° about y: for a rect (0, 0, 2, 2), (1,
        // 0, 1) × 0.707 turns to about (1, 0, 0) from the map position.
        Vector3 centre = map.transform.position + Quaternion.Euler(0, 45, 0) * new Vector3((r.x + r.width / 2) * 0.707f, 0, (r.y + r.height / 2) * 0.707f);
        Transform cam = Camera.main.transform;
        // A point CamDis along the camera's forward must land within 0.01 of that centre.
        Assert.True(Vector3.Distance(cam.position + cam.forward * GameConst.CamDis, centre) < 0.01f);
    }

    static void AssertCameraOnPlayer()
    {
        Assert.True(Vector3.Distance(Camera.main.transform.position, Player.GetPlayerCameraPos()) < 0.01f);
    }

    [Fact]
    public void StartReadiesServicesHudMenuAndFirstLevel()
    {
        string path = TestGame.Start();
        // The bundled config asks for the rating box at level 2.
        Assert.Equal(2, GameConfig.GetSingleton().ConfigAll.constants.Comment_Level);
        Assert.True(File.Exists(Path.Combine(path, "user.bin")));
        Assert.NotEqual("Comment_OK_Button", Lang.GetSingleton().GetText("Comment_OK_Button"));
        Assert.True(IronSource.Agent.InitCalled);
        Assert.Equal(new[] { Hud, "UI_Start" }, Stack());
        Transform map = GameObject.Find("Map").transform;
        Assert.Equal(1, map.childCount);
        Assert.Same(Scene.CrtMap, map.GetChild(0).gameObject);
        // A new profile plays a level of group 1, so 1 or 2.
        Assert.Contains(Scene.CrtLevel, new[] { 1, 2 });
        AssertCameraOver(Scene.CrtMap);
        Assert.False(Player.enabled);
    }

    [Fact]
    public void StartMenuShowsBestAndBtnStartBeginsTheRun()
    {
        StartWith(0, 42);
        Assert.Equal("42", TestGame.TextOf("UI_Start", "Txt_Score"));
        // Dirty values show that Btn_Start resets the score to 0 and restores the revive.
        User.Score = 9;
        User.HasRelive = false;
        // Subscribed after the HUD: it still gets the signal, as the HUD's handler returns false.
        var signals = new List<GameConst.GameState>();
        GameEngine.GetSingleton().Subscribe(-59002, e =>
        {
            signals.Add(((CmdEvent.GameSignalArgs)e.Args).Signal);
            return true;
        });
        TestGame.Click("Btn_Start");
        Assert.Equal(new[] { GameConst.GameState.GameStart }, signals);
        Assert.Equal(0, User.Score);
        Assert.True(User.HasRelive);
        Assert.True(Active(Hud, "Txt_MaxScore"));
        Assert.Equal("0", TestGame.TextOf(Hud, "Txt_MaxScore"));
        Assert.Equal(new[] { Hud }, Stack());
        // The player is enabled only after the start delay; then the camera follows it at the
        // original orthographic size.
        Assert.False(Player.enabled);
        TestGame.Wait(1);
        Assert.True(Player.enabled);
        AssertCameraOnPlayer();
        Assert.Equal(GameConst.CamOrgSize, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void SettingsFlipSoundAndVibrationAndKeepThem()
    {
        string path = TestGame.Start();
        TestGame.Click("Btn_System");
        Assert.Equal("UI_Setting", Stack().Last());
        Assert.True(Active("UI_Setting", "Img_sound_on"));
        Assert.False(Active("UI_Setting", "Img_sound_off"));
        // Btn_Soubd flips sound; GetInt's default of 1 makes a 0 prove the pref was written.
        TestGame.Click("Btn_Soubd");
        TestGame.Click("Btn_vibe");
        Assert.Equal(0, PlayerPrefs.GetInt("GameSound", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("GameVibe", 1));
        Assert.True(Active("UI_Setting", "Img_sound_off"));
        Assert.False(Active("UI_Setting", "Img_vibe_on"));
        TestGame.Click("Btn_Soubd");
        Assert.Equal(1, PlayerPrefs.GetInt("GameSound", 1));
        Assert.True(Active("UI_Setting", "Img_sound_on"));
        Assert.False(Active("UI_Setting", "Img_sound_off"));
        TestGame.Click("Btn_Close");
        Assert.Equal(new[] { Hud, "UI_Start" }, Stack());
        // A restart on the same path keeps vibration off and sound back on.
        TestGame.Start(path);
        TestGame.Click("Btn_System");
        Assert.True(Active("UI_Setting", "Img_vibe_off"));
        Assert.False(Active("UI_Setting", "Img_vibe_on"));
        Assert.True(Active("UI_Setting", "Img_sound_on"));
    }

    [Fact]
    public void NoAdsAndRestoreGrantOnlyWhenPaid()
    {
        TestGame.Start();
        TestGame.Click("Btn_Noads");
        TestGame.Click("Btn_System");
        TestGame.Click("Btn_Iap");
        // Unpaid, Btn_Noads and Btn_Iap reach the store twice and grant nothing, while banners
        // keep loading.
        Assert.Equal(2, Count("StoreService."));
        Assert.False(PlayerPrefs.HasKey(IAPObserver.kProductIDNonConsumable));
        Assert.True(IronSource.Agent.BannerLoadCount > 0);
        Store.StoreService.MarkPaid(IAPObserver.kProductIDNonConsumable);
        int hides = Count("Agent.hideBanner");
        // After payment, restore stores the product key and hides the banner once more.
        TestGame.Click("Btn_Iap");
        Assert.Equal(1, PlayerPrefs.GetInt(IAPObserver.kProductIDNonConsumable));
        Assert.Equal(hides + 1, Count("Agent.hideBanner"));

        // A new start where buying through Btn_Noads grants at once.
        TestGame.Start();
        Store.StoreService.MarkPaid(IAPObserver.kProductIDNonConsumable);
        hides = Count("Agent.hideBanner");
        TestGame.Click("Btn_Noads");
        Assert.Equal(1, PlayerPrefs.GetInt(IAPObserver.kProductIDNonConsumable));
        Assert.Equal(hides + 1, Count("Agent.hideBanner"));
        TestGame.Click("Btn_System");
        Assert.Equal(0, IronSource.Agent.BannerLoadCount);
        // 61 s passes the 60 s minimum and the ad is ready, yet with no ads the callback runs and
        // no interstitial is shown.
        TestGame.Wait(61);
        IronSource.Agent.SetInterstitialReady(true);
        bool done = false;
        UPSDKMgr.GetSingleton().ShowInterstitialAd("Continue", "Click", "Show", () => done = true);
        Assert.True(done);
        Assert.Equal(0, Count("Agent.showInterstitial"));
    }

    [Fact]
    public void BtnRankSignsInThenShowsTheLeaderboard()
    {
        TestGame.Start();
        Assert.False(Social.localUser.authenticated);
        // The first click signs in and opens the leaderboard; a later click opens it again.
        TestGame.Click("Btn_Rank");
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(1, Count("Social: ShowLeaderboardUI"));
        TestGame.Click("Btn_Rank");
        Assert.Equal(2, Count("Social: ShowLeaderboardUI"));
    }

    [Fact]
    public void ScoreGrowsShowsCopiesAndVibratesLightlyAtMostEveryTenthSecond()
    {
        TestGame.Start();
        Play();
        Transform ctn = TestGame.Child(Hud, "Ctn_AddScore").transform;
        // Two scores in the same instant: the score becomes 8 and the HUD shows it.
        Score(5);
        Score(3);
        Assert.Equal(8, User.Score);
        Assert.Equal("8", TestGame.TextOf(Hud, "Txt_MaxScore"));
        // Ctn_AddScore holds the inactive Txt_AddScore template plus one active copy per score, so
        // 1 + 2 = 3.
        Assert.Equal(3, ctn.childCount);
        Assert.False(Active(Hud, "Txt_AddScore"));
        Transform first = ctn.GetChild(1);
        Assert.True(first.gameObject.activeSelf);
        // The haptic fires once for both scores; after 0.1 s a third score fires it again.
        Assert.Equal(1, Count("Haptic: LightImpact"));
        TestGame.Wait(0.1f);
        Score(1);
        Assert.Equal(2, Count("Haptic: LightImpact"));
        // Ending its animation destroys the copy a frame later; the count stays 3 because the
        // third score added one: 1 + 3 − 1.
        first.GetComponent<AnimateEvent>().AnimateFinish();
        EngineLoop.RunFrames(1);
        Assert.True(first == null);
        Assert.Equal(3, ctn.childCount);
    }

    [Fact]
    public void WinLevelsUpAsksForRatingAndMovesToAnUnplayedLevel()
    {
        StartWith(3);
        int played = Scene.CrtLevel;
        // With Exp 3 the map plays level 5 or 6.
        Assert.Contains(played, new[] { 5, 6 });
        GameObject oldMap = Scene.CrtMap;
        Assert.True(Slot("Ctn_Level_2", "Pass"));
        Play();
        // A win raises Exp to 4 and starts a new cell row: the first cell shows Now and the third
        // loses Pass.
        Result(true);
        Assert.True(Active(Hud, "Txt_Finish"));
        Assert.Equal(4u, User.Exp);
        Assert.True(Slot("Ctn_Level_0", "Now"));
        Assert.False(Slot("Ctn_Level_2", "Pass"));
        Assert.True(Active(Hud, "Ctn_WinEffect"));
        // The next map takes the other level of the pair: 11 − 5 = 6 and 11 − 6 = 5.
        Assert.Equal(11 - played, Scene.CrtLevel);
        Assert.False(Active(Hud, "Txt_Continue"));
        // After 1.5 s the win effect gives way to the continue text and the level-up animation
        // showing 2.
        TestGame.Wait(1.5f);
        Assert.True(Active(Hud, "Txt_Continue"));
        Assert.False(Active(Hud, "Ctn_WinEffect"));
        Assert.True(Active(Hud, "Ctn_Level_Anim"));
        Assert.Equal("2", TestGame.TextOf(Hud, "Txt_AnimLvl"));
        // Ending that animation sets the start label and, as level 2 equals Comment_Level, opens
        // the rating box.
        TestGame.Child(Hud, "Ctn_Level_Anim").GetComponent<AnimateEvent>().AnimateFinish();
        Assert.Equal("2", TestGame.TextOf(Hud, "Txt_StartLvl"));
        Assert.False(Active(Hud, "Ctn_Level_Anim"));
        Assert.Equal("UI_Yesno", Stack().Last());
        Assert.Equal(Lang.GetSingleton().GetText("Mark_Text"), TestGame.TextOf("UI_Yesno", "Txt_content"));
        // Accepting opens the store page once and closes the box.
        TestGame.Click("Btn_On");
        Assert.Equal(1, Count("market://details"));
        Assert.DoesNotContain("UI_Yesno", Stack());
        // Tapping the modal requests the Continue interstitial and hides the texts, while the
        // player stays off and the old map remains.
        TestGame.Click("Img_Modal");
        Assert.Equal(1, Count("ShowInterstitialAd: bump_int_continue_And | Level_Int_Click | IntAds_Check"));
        Assert.False(Active(Hud, "Txt_Continue"));
        Assert.False(Active(Hud, "Txt_Finish"));
        Assert.False(Player.enabled);
        Assert.True(oldMap != null);
        // 3.5 s later the old map is gone, the player is on and the camera follows it.
        TestGame.Wait(3.5f);
        Assert.True(oldMap == null);
        Assert.True(Player.enabled);
        AssertCameraOnPlayer();
    }

    [Fact]
    public void LossOffersReviveThenRestart()
    {
        StartWith(5);
        Play();
        Vector3 start = Player.transform.localPosition;
        Score(7);
        // The level's gameplay stops and moves the player as it dies.
        Player.enabled = false;
        Player.transform.localPosition = Vector3.zero;
        // A first loss with a revive left opens UI_Relive with the score, offers only the video
        // and keeps Exp 5.
        Result(false);
        Assert.Equal("UI_Relive", Stack().Last());
        Assert.Equal("7", TestGame.TextOf("UI_Relive", "Txt_Score"));
        Assert.True(Active("UI_Relive", "Btn_video"));
        Assert.False(Active("UI_Relive", "Btn_restart"));
        Assert.False(Active(Hud, "Txt_Tutorial"));
        Assert.Equal(5u, User.Exp);
        // With a video available, the reward revives: popup closed, revive spent, player back on
        // at its start position.
        IronSource.Agent.SetRewardedVideoAvailable(true);
        TestGame.Click("Btn_video");
        Assert.Equal(1, Count("Agent.showRewardedVideo: bump_rv_relive_And"));
        Assert.Equal(new[] { Hud }, Stack());
        Assert.False(User.HasRelive);
        Assert.True(Player.enabled);
        Assert.Equal(start, Player.transform.localPosition);
        Assert.True(Active(Hud, "Txt_Tutorial"));

        // With no revive left, the loss costs a point of Exp (5 → 4) and only restart is offered.
        Result(false);
        Assert.Equal(4u, User.Exp);
        Assert.False(Active("UI_Relive", "Btn_video"));
        Assert.True(Active("UI_Relive", "Btn_restart"));
        GameObject oldMap = Scene.CrtMap;
        // Restart gives the revive back, keeps Exp 4, replaces the map and returns to the start
        // menu.
        TestGame.Click("Btn_restart");
        Assert.True(User.HasRelive);
        Assert.Equal(4u, User.Exp);
        Assert.True(oldMap == null);
        AssertCameraOver(Scene.CrtMap);
        Assert.Equal(new[] { Hud, "UI_Start" }, Stack());
        Assert.False(Active(Hud, "Txt_MaxScore"));
    }

    [Fact]
    public void BestScoreIsRaisedOnlyWhenBeatenAndReported()
    {
        string path = StartWith(0, 10);
        Play();
        Score(5);
        Result(false);
        // Relive shows the greater of best and run score: 10 here, 7 in
        // LossOffersReviveThenRestart.
        Assert.Equal("10", TestGame.TextOf("UI_Relive", "Txt_Score"));
        Assert.Equal(10, User.HighestScore);
        // No new best, so nothing reaches the leaderboard.
        Assert.Empty(Social.BestScores);
        TestGame.Click("Btn_video");
        // After the revive the run goes 5 + 10 = 15; the win saves it as best, reports it and
        // writes it to user.bin.
        Score(10);
        Result(true);
        Assert.Equal(15, User.HighestScore);
        Assert.Equal(15, Social.BestScores["YOUR_LEADERBOARD_ID"]);
        Assert.Equal(15, ProtobufHelper.DeSerializeProto<UserInfo>(Path.Combine(path, "user.bin")).HighestScore);
    }

    [Fact]
    public void FeverMeterFlowersZoomBlinkFadeAndTimeout()
    {
        TestGame.Start();
        Play();
        // -70000 shows the meter with no slot lit.
        TestGame.Send(-70000);
        Assert.True(Active(Hud, "Ctn_buff"));
        Assert.False(Slot("Ctn_Buff_0", "Buff_On"));
        // Each -71000 lights the next slot and fires a heavy haptic.
        TestGame.Send(-71000);
        TestGame.Send(-71000);
        Assert.True(Slot("Ctn_Buff_0", "Buff_On"));
        Assert.True(Slot("Ctn_Buff_1", "Buff_On"));
        Assert.False(Slot("Ctn_Buff_2", "Buff_On"));
        Assert.Equal(2, Count("Haptic: HeavyImpact"));
        // -72000 shows the fever text and, within 0.5 s, zooms to CamFeverSize.
        TestGame.Send(-72000);
        Assert.True(Active(Hud, "Txt_Buff"));
        TestGame.Wait(0.5f);
        Assert.Equal(GameConst.CamFeverSize, Camera.main.orthographicSize, 3);
        // The fever text hides at each animation end, the second time too.
        TestGame.Child(Hud, "Txt_Buff").GetComponent<AnimateEvent>().AnimateFinish();
        Assert.False(Active(Hud, "Txt_Buff"));
        TestGame.Send(-72000);
        TestGame.Child(Hud, "Txt_Buff").GetComponent<AnimateEvent>().AnimateFinish();
        Assert.False(Active(Hud, "Txt_Buff"));
        Animator blink = TestGame.Child(Hud, "Ctn_buff").GetComponent<Animator>();
        // -74000 sets the Blink trigger; -73000 then hides the meter and the camera returns within
        // 0.5 s.
        TestGame.Send(-74000);
        Assert.Equal(new[] { "Blink" }, blink.Triggers);
        TestGame.Send(-73000);
        Assert.False(Active(Hud, "Ctn_buff"));
        TestGame.Wait(0.5f);
        Assert.Equal(GameConst.CamOrgSize, Camera.main.orthographicSize, 3);
        TestGame.Send(-70000);
        // -75000 also hides the meter.
        TestGame.Send(-75000);
        Assert.False(Active(Hud, "Ctn_buff"));
        TestGame.Send(-70000);
        // -76000 blinks a second time, and the meter hides between 4.9 s and 5.1 s later.
        TestGame.Send(-76000);
        Assert.Equal(2, blink.Triggers.Count);
        TestGame.Wait(4.9f);
        Assert.True(Active(Hud, "Ctn_buff"));
        TestGame.Wait(0.2f);
        Assert.False(Active(Hud, "Ctn_buff"));
    }

    [Fact]
    public void ReviveShowsTheFeverMeterOnlyWhenFlowersWereHeld()
    {
        TestGame.Start();
        Play();
        TestGame.Send(-70000);
        // A loss hides the meter; after the revive it stays hidden, as no slot was lit.
        Result(false);
        Assert.False(Active(Hud, "Ctn_buff"));
        TestGame.Click("Btn_video");
        Assert.False(Active(Hud, "Ctn_buff"));

        TestGame.Start();
        Play();
        TestGame.Send(-70000);
        TestGame.Send(-71000);
        Result(false);
        Assert.False(Active(Hud, "Ctn_buff"));
        TestGame.Click("Btn_video");
        // With one slot lit, the revive shows the meter again.
        Assert.True(Active(Hud, "Ctn_buff"));
    }

    [Fact]
    public void RestartRecordsALossThatNeverTakesAWholeLevel()
    {
        StartWith(5);
        Play();
        // A first loss leaves Exp 5; restart then takes one point: 5 → 4.
        Result(false);
        Assert.Equal(5u, User.Exp);
        TestGame.Wait(2);
        TestGame.Click("Btn_restart");
        Assert.Equal(4u, User.Exp);
        Play();
        // Another loss and restart at 4 takes nothing.
        Result(false);
        TestGame.Wait(2);
        TestGame.Click("Btn_restart");
        Assert.Equal(4u, User.Exp);

        StartWith(2);
        Play();
        Result(false);
        TestGame.Wait(2);
        TestGame.Click("Btn_restart");
        // From Exp 2, a loss and restart also leave 2.
        Assert.Equal(2u, User.Exp);
    }

    [Fact]
    public void RatingBoxComesBackUntilAccepted()
    {
        // Reusing path keeps the stored answer, while the profile is rewritten to Exp 3 each time,
        // so every run levels up to 2 and reaches the rating box.
        string path = StartWith(3);
        Play();
        Result(true);
        TestGame.Wait(0.5f);
        // Declining stores nothing and opens no store page.
        TestGame.Click("Btn_OFF");
        Assert.False(PlayerPrefs.HasKey("Mark_Text"));
        Assert.Equal(0, Count("market://"));
        StartWith(3, 0, path);
        Play();
        Result(true);
        TestGame.Wait(0.5f);
        // Accepting stores Mark_Text = 1, after which the box no longer appears.
        TestGame.Click("Btn_On");
        Assert.Equal(1, PlayerPrefs.GetInt("Mark_Text"));
        StartWith(3, 0, path);
        Play();
        Result(true);
        TestGame.Wait(0.5f);
        Assert.DoesNotContain("UI_Yesno", Stack());
        Assert.Equal(0, Count("market://"));
    }
}
