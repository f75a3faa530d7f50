using UnityEngine;

/// <summary>
/// The scene's entry point: sets the game's services going and opens the level HUD and the start
/// menu.
/// </summary>
public class GameMain : MonoBehaviour
{
    void Start()
    {
        GameConfig.GetSingleton().Init();
        GameUser.GetSingleton().Init();
        Lang.GetSingleton().Init();
        UPSDKMgr.GetSingleton().Init();
        gameObject.AddComponent<IAPObserver>();
        GameEngine.GetSingleton().Subscribe(-50100, OnReportScore);
        GameSceneMgr.GetSingleton();
        // UIRelive finds the HUD under this key.
        UISystem.GetSingleton().LoadWidget<UILevelInfo>("UI_LevelInfo");
        UISystem.GetSingleton().LoadWidget<UIStart>("UI_Start");
    }

    bool OnReportScore(IEvent evt)
    {
        var args = (CmdEvent.ReportScoreArgs)evt.Args;
        Social.ReportScore(args.Score, args.Board, success => Debug.Log("ReportScore " + args.Board + ": " + success));
        return true;
    }
}
