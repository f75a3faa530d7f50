using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoverTests
{
    [Fact]
    public void MoversReachTheirTargetsOnce()
    {
        TestGame.Reset();
        int accDone = 0, arcDone = 0;
        AccMovement acc = new GameObject("Acc").AddComponent<AccMovement>();
        acc.Target = new Vector3(10, 0, 0);
        acc.Acceleration = 1;
        acc.CompleteCallback = () => accDone++;
        ParabolaMovement arc = new GameObject("Arc").AddComponent<ParabolaMovement>();
        arc.Target = new Vector3(10, 0, 0);
        arc.CompleteCallback = () => arcDone++;
        EngineLoop.RunFrames(3);
        Assert.Equal(new Vector3(6, 0, 0), acc.transform.position);
        Assert.True(arc.transform.position.y > 0);
        EngineLoop.RunFrames(40);
        Assert.Equal(acc.Target, acc.transform.position);
        Assert.Equal(arc.Target, arc.transform.position);
        Assert.Equal(new[] { 1, 1 }, new[] { accDone, arcDone });
        Text label = new GameObject("Label").AddComponent<Text>();
        label.text = "Score 100";
        label.transform.localPosition = new Vector3(5, 1, 0);
        AlignWith align = new GameObject("Icon").AddComponent<AlignWith>();
        align.Target = label.transform;
        align.Offset = new Vector3(0, 2, 0);
        EngineLoop.RunFrames(1);
        Assert.Equal(new Vector3(5 - label.preferredWidth / 2, 3, 0), align.transform.localPosition);
    }

    [Fact]
    public void AnimationHooksFireOnceAndDelayResumes()
    {
        TestGame.Reset();
        List<string> calls = new List<string>();
        AnimateEvent hook = new GameObject("Anim").AddComponent<AnimateEvent>();
        hook.onAttack = () => calls.Add("attack");
        hook.onDead = () => calls.Add("dead");
        hook.onAnimateFinish = () => calls.Add("finish");
        hook.onAnimateSpecial = () => calls.Add("special");
        foreach (string e in new[] { "Attack", "Attack", "AnimateSpecial", "AnimateSpecial", "Dead", "Dead", "AnimateFinish" })
        {
            hook.gameObject.SendMessage(e);
        }
        Assert.True(hook.Attacked);
        Assert.Equal(new[] { "attack", "special", "dead", "finish" }, calls);
        GameObject star = new GameObject("Star");
        Animator animator = star.AddComponent<Animator>();
        Image image = star.AddComponent<Image>();
        star.AddComponent<AnimatorDelay>().AutoHide = true;
        star.SendMessage("AnimateFinish");
        Assert.False(animator.enabled);
        Assert.False(image.enabled);
        TestGame.Wait(2);
        Assert.True(animator.enabled);
        Assert.True(image.enabled);
        Material fog = new Material("Fog");
        GameObject cam = new GameObject("Cam");
        MainCamera main = cam.AddComponent<MainCamera>();
        main.m = fog;
        main.newColor = new Color(1, 0, 0);
        main.distance = 12;
        Camera camera = cam.AddComponent<Camera>();
        EngineLoop.RunFrames(1);
        Assert.Equal(12, fog.GetFloat("_ChangeDis"));
        Assert.Equal(new Color(1, 0, 0), fog.GetColor("_Color"));
        Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
    }

    [Fact]
    public void VibrationImpactsAndNoneFromTheHudWithVibeOff()
    {
        TestGame.Start();
        PlayerPrefs.SetInt("GameVibe", 0);
        TestGame.Wait(0.2f);
        TestGame.Send(-59001, new CmdEvent.GameScoreArgs { Score = 1 });
        TestGame.Send(-71000);
        VibrationUtils vibration = VibrationUtils.GetSingleton();
        vibration.Impact();
        vibration.MediumImpact();
        vibration.HeavyImpact();
        string[] haptics = { "MMVibrationManager.iOSInitializeHaptics", "Haptic: LightImpact", "Haptic: MediumImpact", "Haptic: HeavyImpact" };
        Assert.Equal(haptics, TestGame.Log.Where(l => l.Contains("Haptic")).ToArray());
    }
}
