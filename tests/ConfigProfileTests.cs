/*
 * Checks the remote config update, random-level choice, profile persistence, network time and text
 * lookup against a running game scene. Serve starts an HttpListener on a free loopback port and
 * answers from a callback on a background thread. Restart then points a URL prefix at it through
 * GAME_URL_MAP, resets the data path, builds the scene and runs three frames, so requests made at
 * start reach the callback. ZipBundle produces the config bundle the game downloads: a protobuf
 * GameConfigAll, zlib-compressed, stored as the data/GameConfig zip entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using renrivel;
using UnityEngine;
using Xunit;

public class ConfigProfileTests
{
    // A local server answering each request path; GAME_URL_MAP points prefix at it, then the scene starts.
    static HttpListener Serve(string prefix, Func<HttpListenerContext, byte[]> answer)
    {
        // Port 0 lets the OS pick a free port, which is read and released so HttpListener can bind
        // it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url + "/");
        server.Start();
        new Thread(() =>
        {
            while (server.IsListening)
            {
                // GetContext throws once the listener stops at dispose; the exception is swallowed
                // and the loop ends as IsListening turns false.
                try
                {
                    HttpListenerContext c = server.GetContext();
                    byte[] body = answer(c);
                    // A null answer becomes a 404 with an empty body.
                    c.Response.StatusCode = body == null ? 404 : 200;
                    c.Response.Close(body ?? new byte[0], false);
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        // The map entry has the form prefix=url, and the scene is built only after the server
        // runs, so start-up requests to the prefix reach it.
        Restart(prefix + "=" + url);
        return server;
    }

    static string Restart(string map, string dataPath = null)
    {
        dataPath = TestGame.Reset(dataPath);
        Environment.SetEnvironmentVariable("GAME_URL_MAP", map);
        PlayerHost.BuildScene();
        EngineLoop.RunFrames(3);
        return dataPath;
    }

    static byte[] ZipBundle(GameConfigAll config)
    {
        MemoryStream proto = new MemoryStream();
        ProtoBuf.Serializer.Serialize(proto, config);
        MemoryStream zipped = new MemoryStream();
        // leaveOpen keeps zipped readable after the archive is disposed; the usings close zlib,
        // entry and archive in that order, so every byte is flushed before ToArray.
        using (ZipArchive zip = new ZipArchive(zipped, ZipArchiveMode.Create, true))
        using (Stream entry = zip.CreateEntry("data/GameConfig").Open())
        using (ZLibStream z = new ZLibStream(entry, CompressionLevel.Optimal))
        {
            proto.WriteTo(z);
        }
        return zipped.ToArray();
    }

    [Fact]
    public void NewerConfigOnTheServerReplacesTheBundledOne()
    {
        // Only INTER_MIN_TIME, level 1 and group 9 are set, enough to tell this config from the
        // bundled one.
        GameConfigAll newer = new GameConfigAll { constants = new GameConfigConstant { INTER_MIN_TIME = 5 } };
        newer.levelInfos.Add(new GameConfigLevelInfo { level = 1, randomGroup = 9 });
        newer.randomGroups.Add(new GameConfigRandomGroup { typeId = 9, levelId = 4 });
        byte[] bundle = ZipBundle(newer);
        string version = "new";
        List<string> asked = new List<string>();
        Func<HttpListenerContext, byte[]> answer = c =>
        {
            string path = c.Request.Url.AbsolutePath;
            asked.Add(path);
            // Only the version file and the bundle are answered; any other path gets a 404.
            return path == "/bumpAll/lastVersion.txt" ? Encoding.UTF8.GetBytes(version) : path == "/bumpAll/data_an" ? bundle : null;
        };
        using (HttpListener server = Serve("https://config.example", answer))
        {
            // An unreadable version keeps the bundled config and fetches nothing more.
            Assert.Equal(60, GameConfig.GetSingleton().ConfigAll.constants.INTER_MIN_TIME);
            Assert.Equal(new[] { "/bumpAll/lastVersion.txt" }, asked);
            version = "3";
            // Restarting with the same map reuses the running server; version 3 is accepted and
            // the bundle replaces the config.
            Restart(Environment.GetEnvironmentVariable("GAME_URL_MAP"));
            Assert.Equal(5, GameConfig.GetSingleton().ConfigAll.constants.INTER_MIN_TIME);
            // Level 1 points at group 9, whose only level id is 4.
            Assert.Equal(4, GameConfig.GetSingleton().GetRandomLevel(1));
        }
    }

    [Fact]
    public void RandomLevelSkipsPlayedLevelsOfTheGroupAndFlowerWeights()
    {
        TestGame.Start();
        GameConfig config = GameConfig.GetSingleton();
        jalvotia.UserInfo user = GameUser.GetSingleton().UserInfo;
        // A new profile starts in group 1; the argument picks a level-info entry whose group lists
        // the candidate level ids.
        Assert.Equal(1, user.NowRanGroupId);
        user.NowGroupLevelIds.Clear();
        user.NowGroupLevelIds.Add(1);
        // Group 1 holds levels 1 and 2; with 1 played, twenty draws all give 2.
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(2, config.GetRandomLevel(1)));
        user.NowGroupLevelIds.Add(2);
        // With both played, either may come back and the played list stays [1, 2].
        Assert.Contains(config.GetRandomLevel(1), new[] { 1, 2 });
        Assert.Equal(new[] { 1, 2 }, user.NowGroupLevelIds);
        // Another group starts a fresh played list; an unknown level uses the last entry's group.
        Assert.Contains(config.GetRandomLevel(2), new[] { 3, 4 });
        Assert.Equal(2, user.NowRanGroupId);
        Assert.Empty(user.NowGroupLevelIds);
        Assert.Contains(config.GetRandomLevel(99), new[] { 5, 6 });
        Assert.Equal(new[] { 0, 1, 2 }, new[] { config.GetFlowerWeight(3), config.GetFlowerWeight(4), config.GetFlowerWeight(9) });
    }

    [Fact]
    public void ProfileIsSavedAndReadBackWithItsExpRules()
    {
        string data = TestGame.Start();
        GameUser user = GameUser.GetSingleton();
        // Seconds since 1970 by the local clock; the registration date must fall within the last
        // minute.
        int now = (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        Assert.InRange(user.UserInfo.RegDate, now - 60, now);
        Assert.Equal(1, user.UserInfo.DailyTask);
        user.UserInfo.DailyTaskCount1 = 4;
        user.UserInfo.IsFinishDailyTask = true;
        user.SetDailyTask(3);
        user.UserInfo.Exp = 10;
        // Exp 10 is saved and read back as 9, while 3 and 8 below stay as set after UpdateExp.
        user.UpdateExp();
        TestGame.Start(data);
        user = GameUser.GetSingleton();
        Assert.Equal(9u, user.UserInfo.Exp);
        Assert.Equal(3, user.UserInfo.DailyTask);
        // SetDailyTask(3) also cleared the count and the finished flag.
        Assert.Equal(0, user.UserInfo.DailyTaskCount1);
        Assert.False(user.UserInfo.IsFinishDailyTask);
        Assert.InRange(user.UserInfo.RegDate, now - 60, now);
        // In the bundled config Exp 10 is level 3 with GetLastExp 2, and Exp 3 is level 1.
        Assert.Equal(new[] { 3, 2, 1 }, new[] { user.GetLevelByExp(10), user.GetLastExp(10), user.GetLevelByExp(3) });
        user.UserInfo.Exp = 3;
        user.UpdateExp();
        Assert.Equal(3u, user.UserInfo.Exp);
        user.UserInfo.Exp = 8;
        user.UpdateExp();
        Assert.Equal(8u, user.UserInfo.Exp);
        // An unreadable profile starts afresh.
        File.WriteAllBytes(Path.Combine(data, "user.bin"), new byte[] { 0xFF, 0xFF, 0xFF });
        TestGame.Start(data);
        Assert.Equal(0u, GameUser.GetSingleton().UserInfo.Exp);
        Assert.Equal(1, GameUser.GetSingleton().UserInfo.DailyTask);
    }

    [Fact]
    public void NetworkTimeSetsTheRewardTime()
    {
        string date = "Wed, 01 May 2024 12:00:00 GMT";
        int t = (int)(DateTime.Parse(date) - new DateTime(1970, 1, 1)).TotalSeconds;
        Func<HttpListenerContext, byte[]> answer = c =>
        {
            // Every request gets this Date header and an empty body.
            c.Response.Headers["Date"] = date;
            return new byte[0];
        };
        string data;
        using (HttpListener server = Serve("https://www.google.cn", answer))
        {
            // GAME_DATA_PATH holds the path from the reset, kept so the restart reads the same
            // profile.
            data = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            GameUser user = GameUser.GetSingleton();
            // The stored reward time takes the network time t, and NextRewardTime reads just above
            // 0.
            Assert.Equal(t, user.UserInfo.NextRewardTime);
            Assert.InRange(user.NextRewardTime, 0.01f, 0.05f);
            // Moving it 600 s past the network time and restarting makes NextRewardTime read 600
            // plus a few hundredths.
            user.UserInfo.NextRewardTime = t + 600;
            user.SaveData();
            Restart(Environment.GetEnvironmentVariable("GAME_URL_MAP"), data);
            Assert.InRange(GameUser.GetSingleton().NextRewardTime, 600f, 600.05f);
        }
    }

    [Fact]
    public void LangGivesTheCurrentLanguageWithEnglishFallback()
    {
        TestGame.Start();
        Lang lang = Lang.GetSingleton();
        Assert.Equal("Later", lang.GetText("Comment_Cancel_Button"));
        lang.CurrentLang = "CHINESESIMPLIFIED";
        Assert.Equal("以后再说", lang.GetText("Comment_Cancel_Button"));
        // Comment_OK_Button has no simplified Chinese text and falls back to English.
        Assert.Equal("Rate", lang.GetText("Comment_OK_Button"));
        // An unknown key comes back unformatted even when an argument is given.
        Assert.Equal("No_Key {0}", lang.GetText("No_Key {0}", "5"));
        PList texts = new PList("<plist><dict><key>Lvl</key><dict><key>FRENCH</key><string>Niveau {0} {1}</string></dict></dict></plist>");
        // The private texts field is replaced by reflection to test a key that has only a FRENCH
        // entry.
        typeof(Lang).GetField("texts", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lang, texts);
        // The current language is still simplified Chinese; with neither it nor English present,
        // the key itself is returned.
        Assert.Equal("Lvl", lang.GetText("Lvl"));
        lang.CurrentLang = "FRENCH";
        // {0} is filled with 5 and {1} is left as written, since only one argument was given.
        Assert.Equal("Niveau 5 {1}", lang.GetText("Lvl", "5"));
    }
}
