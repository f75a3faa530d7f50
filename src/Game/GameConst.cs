// Tuning values and game states shared by the scene, camera and UI.
public static class GameConst
{
    public enum GameState
    {
        GameIdle,
        GameReady,
        GameStart,
        GameFocus,
        GameRevive,
        GameOverlook
    }

    public const float CamOrgSize = 20f;
    public const float CamFeverSize = 26f;
    public const float CamMaxSizeScale = 1.2f;
    public const float CamDis = 50f;
    public const float LevelDisScale = 1.2f;
    public const float TimeCamFever = 0.5f;
    public const float TimeCamZoom = 1f;
    public const float TimeCamChg = 1f;
    public const float TimeCamChgDelay = 0.5f;

    // PlayerPrefs key set once the first level was won.
    public const string KeyFirstPlay = "FirstPlay";
}
