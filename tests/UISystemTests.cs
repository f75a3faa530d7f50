using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UISystemTests
{
    static string[] Stack()
    {
        return UISystem.GetSingleton().WidgetList.Select(w => w.Name).ToArray();
    }

    [Fact]
    public void WidgetStackKeepsOneWidgetPerKeyAndTellsTheTop()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        int hides = TestGame.Log.Count(l => l == "IronSource.Agent.hideBanner");
        TestGame.Click("Btn_System");
        UISetting setting = ui.getWidgetByKey<UISetting>("UI_Setting");
        Assert.Same(setting, ui.LoadWidget<UISetting>("UI_Setting"));
        Assert.Equal(new[] { "UI_LevelInfo", "UI_Start", "UI_Setting" }, Stack());
        // UI_Start behind shows the banner, on top again hides it.
        Assert.Equal(4, IronSource.Agent.BannerLoadCount);
        TestGame.Click("Btn_Close");
        Assert.Equal(hides + 1, TestGame.Log.Count(l => l == "IronSource.Agent.hideBanner"));
        Assert.True(setting == null);
        UIYesNo first = ui.LoadWidget<UIYesNo>("UI_Yesno");
        UIYesNo second = ui.LoadWidget<UIYesNo>("UI_Yesno", "Second");
        Assert.True(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        first.CloseSelf();
        Assert.True(second.gameObject.activeSelf);
        ui.UnloadAllWidget("UILevelInfo");
        Assert.Equal(new[] { "UI_LevelInfo" }, Stack());
        // An unloaded widget hears no more events.
        ui.UnloadWidget("UI_LevelInfo");
        EngineLoop.RunFrames(1);
        TestGame.Send(-59001, new CmdEvent.GameScoreArgs { Score = 5 });
        Assert.Equal(0, GameUser.GetSingleton().UserInfo.Score);
    }

    [Fact]
    public void AsyncLoadCallsBackAndWaitEndsWhenUnloaded()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        UISetting shown = null, again = null;
        bool ended = false;
        IEnumerator Run()
        {
            yield return ui.WaitShowingWidget<UISetting>("UI_Setting", "", w => shown = w);
            ended = true;
        }
        ui.StartCoroutine(Run());
        EngineLoop.RunFrames(3);
        Assert.Same(shown, ui.getWidgetByKey<UISetting>("UI_Setting"));
        Assert.False(ended);
        Assert.False(ui.IsLoading);
        ui.LoadWidgetAsync<UISetting>("UI_Setting", w => again = w);
        Assert.Same(shown, again);
        TestGame.Click("Btn_Close");
        EngineLoop.RunFrames(1);
        Assert.True(ended);
    }

    [Fact]
    public void BoxYesNoAnswersItsCallbackAndCloses()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        List<string> answers = new List<string>();
        ui.BoxYesNo("Mark_Text", "Comment_Cancel_Button", "Comment_OK_Button", (yes, args) => answers.Add(yes + " " + args));
        EngineLoop.RunFrames(1);
        Assert.Equal("Enjoying the game? Rate us!", TestGame.TextOf("UI_Yesno", "Txt_content"));
        Assert.Equal("Later", TestGame.TextOf("UI_Yesno", "Btn_OFF"));
        Assert.Equal("Rate", TestGame.TextOf("UI_Yesno", "Btn_On"));
        Assert.True(ui.hasDialogShow());
        Assert.True(ui.ToolSetWidgetVisible("UI_Yesno", false));
        Assert.False(ui.hasDialogShow());
        Assert.False(ui.ToolSetWidgetVisible("None", true));
        ui.ToolSetWidgetVisible(true, "UIYesNo");
        Assert.True(ui.hasDialogShow());
        TestGame.Click("Btn_On");
        Assert.Equal(new[] { "True " }, answers);
        Assert.False(ui.hasDialogShow());
        ui.Box(BoxStyle.YESNO, "Sure?", 7, null, null, (yes, args) => answers.Add(yes + " " + args));
        EngineLoop.RunFrames(1);
        Assert.Equal("Yes", TestGame.TextOf("UI_Yesno", "Btn_On"));
        TestGame.Click("Btn_OFF");
        Assert.Equal("False 7", answers[1]);
        Assert.Equal(new[] { "UI_LevelInfo", "UI_Start" }, Stack());
    }

    [Fact]
    public void StatusPopupShowsAtTheNextFrameUntilHidden()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        ui.ShowStatus("Older");
        ui.ShowStatus("Saved");
        Assert.True(ui.hasPopUpShow());
        Assert.Null(ui.getWidgetByKey<UIPopup>("UI_Popup"));
        EngineLoop.RunFrames(1);
        Assert.Equal("Saved", TestGame.TextOf("UI_Popup", "Text"));
        EngineLoop.RunFrames(1);
        Assert.Equal("Saved", TestGame.TextOf("UI_Popup", "Text"));
        TestGame.Wait(1);
        Assert.Equal("Older", TestGame.TextOf("UI_Popup", "Text"));
        ui.HideStatus();
        Assert.False(ui.hasPopUpShow());
        ui.popup("Again");
        Assert.Equal("Again", TestGame.TextOf("UI_Popup", "Text"));
        ui.getWidgetByKey<UIPopup>("UI_Popup").dismissPopup();
        Assert.False(ui.hasPopUpShow());
    }

    [Fact]
    public void SaveCanvasConsoleAndLuaWidget()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        string file = Path.Combine(Application.persistentDataPath, "canvas.png");
        ui.SaveCanvas(file);
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(file).Take(8));
        Assert.Null(ui.Camera.targetTexture);
        ui.UpdateConsole();
        Assert.True(ui.GetComponent<LogConsole>().show);
        ui.UpdateConsole();
        Assert.False(ui.GetComponent<LogConsole>().show);
        ui.LoadLuaWidget("UI_Popup", "self.Install('Text') self.SetText('Text', 'From Lua')");
        EngineLoop.RunFrames(1);
        Assert.Equal("From Lua", TestGame.TextOf("UI_Popup", "Text"));
    }

    [Fact]
    public void GrayImagesLoadUIAndThemeSkins()
    {
        TestGame.Start();
        UISystem ui = UISystem.GetSingleton();
        GameObject setting = UIUtil.LoadUI("UI_Setting", new Vector3(1, 2, 3));
        Assert.Same(ui.transform, setting.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), setting.transform.position);
        Assert.Throws<Exception>(() => UIUtil.LoadUI("UI_None", Vector3.zero));
        setting.transform.Find("Img_bg").gameObject.SetActive(false);
        UIUtil.setImagesGray(setting.transform, true, 0.5f);
        Image[] images = setting.GetComponentsInChildren<Image>(true);
        Assert.All(images, i => Assert.Equal(0.5f, i.material.GetFloat("_grayScale")));
        Assert.NotSame(images[0].material, images[1].material);
        UIUtil.setImagesGray(setting.transform, false);
        Assert.All(images, i => Assert.Null(i.material));
        // A theme bundle swaps sprites, pressed sprites and particle materials it has.
        string theme = Path.Combine(Application.streamingAssetsPath, "theme_test");
        Directory.CreateDirectory(theme);
        try
        {
            foreach (string f in new[] { "Bg.png", "Down.png", "Fx.mat" })
            {
                File.WriteAllText(Path.Combine(theme, f), "");
            }
            ui.UITheme = "theme_test";
            Sprite bg = new Sprite { name = "Bg" }, other = new Sprite { name = "Other" }, down = new Sprite { name = "Down" };
            images[1].sprite = bg;
            images[2].sprite = other;
            Button close = setting.transform.Find("Btn_Close").GetComponent<Button>();
            close.transition = Selectable.Transition.SpriteSwap;
            close.spriteState = new SpriteState { pressedSprite = down };
            ParticleSystemRenderer fx = setting.AddComponent<ParticleSystemRenderer>();
            fx.material = new Material("Fx (Instance)");
            UIUtil.UpdateSkin(setting);
            Assert.NotSame(bg, images[1].sprite);
            Assert.Equal("Bg", images[1].sprite.name);
            Assert.Same(other, images[2].sprite);
            Assert.NotSame(down, close.spriteState.pressedSprite);
            Assert.Equal("Down", close.spriteState.pressedSprite.name);
            Assert.Equal("Fx", fx.material.name);
        }
        finally
        {
            Directory.Delete(theme, true);
        }
        GameObject label = new GameObject("Label");
        Text text = label.AddComponent<Text>();
        text.color = Color.white;
        text.fontSize = 20;
        text.font = new Font("Custom");
        Outline outline = label.AddComponent<Outline>();
        SkinText skinText = label.AddComponent<SkinText>();
        skinText.Data = new[] { new SkinText.SkinTextData { name = "dark", Color = new Color(1, 0, 0), fontSize = 30 } };
        SkinImage skinImage = new GameObject("Icon").AddComponent<SkinImage>();
        skinImage.Data = new[] { new SkinImage.SkinImageData { name = "dark", color = new Color(0, 0, 1) } };
        ui.UITheme = "dark";
        EngineLoop.RunFrames(1);
        Assert.Equal(new Color(1, 0, 0), text.color);
        Assert.Equal(30, text.fontSize);
        Assert.False(outline.enabled);
        Assert.Equal(new Color(0, 0, 1), skinImage.GetComponent<Image>().color);
        ui.UITheme = "light";
        skinText.UpdateSkin();
        Assert.Equal(Color.white, text.color);
        Assert.Equal(20, text.fontSize);
        Assert.True(outline.enabled);
    }
}
