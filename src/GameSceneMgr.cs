/*
 * Loads level prefabs into a shared map container and moves the orthographic main camera between
 * them, either with iTween tweens or by setting values at once. Each load shifts the previous map
 * into LastMap and places the new one beside it. In the animated change the camera can then frame
 * the old map, glide to the new one, zoom down onto the player, and only afterwards destroy the
 * old map. Coroutines order these steps by waiting on the durations that the camera helpers
 * return. SetMapState reaches the PlayerCube on the current map's "Player" child, so every level
 * prefab is expected to have one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using renrivel;

public class GameSceneMgr : MonoBehaviourSingleton<GameSceneMgr>
{
    /// <summary>
    /// 游戏回调函数
    /// </summary>
    public delegate void CallBack();
    /// <summary>
    /// 当前关卡
    /// </summary>
    public int CrtLevel = 0;
    /// <summary>
    /// 动画回调函数
    /// </summary>
    public CallBack AnimCallBack;

    /// <summary>
    /// 地图的容器
    /// </summary>
    public Transform MapCtn { get; private set; }
    /// <summary>
    /// 当前相机
    /// </summary>
    public Camera Camera { get; private set; }
    /// <summary>
    /// 基础相机大小
    /// </summary>
    public float BaseCameraOrthSize = 32;
    /// <summary>
    /// 基础地图大小
    /// </summary>
    public int BaseMapSize = 34;
    /// <summary>
    /// 最大关卡数量
    /// </summary>
    public int MaxLevel = 24;
    /// <summary>
    /// 上一次地图
    /// </summary>
    public GameObject LastMap { get; private set; }
    /// <summary>
    /// 当前地图
    /// </summary>
    public GameObject CrtMap { get; private set; }


    /// <summary>
    /// Runs before Start, so the container and camera are cached before the first level loads; it
    /// needs a scene object named "Map".
    /// </summary>
    void Awake()
    {
        MapCtn = GameObject.Find("Map").transform;
        Camera = Camera.main;
        Camera.orthographicSize = GameConst.CamOrgSize;
    }

    /// <summary>
    /// Tweens from the current size rather than a fixed one, so an interrupted fever zoom continues
    /// smoothly; ChangeCameraSize applies each step.
    /// </summary>
    public void PlayCamFeverStartAnim()
    {
        var tm = GameConst.TimeCamFever;
        Hashtable args = iTween.Hash("from", Camera.orthographicSize,"to", GameConst.CamFeverSize , "time", tm
                ,"onupdate", "ChangeCameraSize"
                );
        iTween.ValueTo(gameObject, args);
    }

    public void PlayCamFeverStopAnim()
    {
        var tm = GameConst.TimeCamFever;
        Hashtable args = iTween.Hash("from", Camera.orthographicSize, "to", GameConst.CamOrgSize, "time", tm
                , "onupdate", "ChangeCameraSize"
                );
        iTween.ValueTo(gameObject, args);
    }

    /// <summary>
    /// The size tween and the move share one duration, but only the move carries cb, so the
    /// callback fires once.
    /// </summary>
    public float PlayCamFallAnim(bool isAnim = false, CallBack cb = null)
    {
        float tm = 0;
        PlayCamSizeAnim(GameConst.CamOrgSize, isAnim, GameConst.TimeCamZoom, null);
        var crtPos = this.GetCrtPlayerCameraPos();
        tm = PlayCamMoveAnim(crtPos, isAnim, GameConst.TimeCamZoom, cb);
        return tm;
    }
    /// <summary>
    /// 相机俯视动画
    /// </summary>
    /// <param name="map"></param>
    /// <param name="isAnim"></param>
    /// <param name="tm"></param>
    public float PlayCamRiseAnim(GameObject map,bool isAnim = false, float tm = 0)
    {
        var rt = GetMapRect(map);
        var rtWidth = rt.width;
        // With BaseCameraOrthSize 32 and BaseMapSize 34, a rect width of 68 gives 32 * 68 / 34 =
        // 64, which is then multiplied by CamMaxSizeScale.
        PlayCamSizeAnim(BaseCameraOrthSize * rtWidth / BaseMapSize * GameConst.CamMaxSizeScale, isAnim, tm, null);
        return tm;
    }
    /// <summary>
    /// When isAnim is set, cb goes through OnCamTweenEnd; otherwise the size is set and cb runs at
    /// once. tm is returned either way, and callers only wait on it when animating.
    /// </summary>
    float PlayCamSizeAnim(float toSize,bool isAnim = false, float tm = 0, CallBack cb = null)
    {
        if (isAnim)
        {
            Hashtable args = iTween.Hash("from", Camera.orthographicSize, "to", toSize, "time", tm
                , "onupdate", "ChangeCameraSize"
                , "oncomplete", "OnCamTweenEnd", "oncompleteparams", iTween.Hash("value", cb), "oncompletetarget", gameObject);
            iTween.ValueTo(gameObject, args);
        }
        else
        {
            Camera.orthographicSize = toSize;
            if (cb != null) cb();
        }
        return tm;
    }


    // Use this for initialization
    void Start()
    {
        // On the first load LastMap is still null, so the new map itself is framed.
        PreChgNextLevel(false, null);
    }

    /// <summary>
    /// 获取下一个关卡
    /// </summary>
    /// <returns></returns>
    int GetNextLevel()
    {
        // The level is picked randomly by the config, keyed by the user's Exp plus one.
        return GameConfig.GetSingleton().GetRandomLevel((int)GameUser.GetSingleton().UserInfo.Exp + 1);
    }

    /// <summary>
    /// 游戏胜利
    /// </summary>
    public void GameWin()
    {
        GameUser.GetSingleton().AddGroupLevelId(CrtLevel);
    }
    /// <summary>
    /// 切换到下一关
    /// </summary>
    /// <param name="isAnim">是有动画</param>
    /// <param name="cb"></param>
    public void ChgNextLevel(bool isAnim = true, CallBack cb = null)
    {
        StartCoroutine(AnimChgNextLevel(isAnim, cb));
    }
    /// <summary>
    /// 预切换下一关
    /// </summary>
    /// <param name="isAnim"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    public float PreChgNextLevel(bool isAnim = true, CallBack cb = null)
    {
        return AnimPreChgNextLevel(isAnim, cb);
    }
    float AnimPreChgNextLevel(bool isAnim, CallBack cb)
    {
        // LoadLevel has already moved the old map into LastMap, so the camera frames the previous
        // map if there is one, or the new map on the first load.
        this.LoadLevel(GetNextLevel());
        var map = LastMap ?? CrtMap;
        return PlayCamOverlookAnim(map, isAnim, cb);
    }


    /// <summary>
    /// 切换到下一关
    /// </summary>
    /// <param name="isAnim">是有动画</param>
    /// <param name="cb"></param>
    public void PlayCamOverlookCrtMapAnim(bool isAnim = false, CallBack cb = null)
    {
        // The previous map is destroyed at once here, unlike the animated change, which keeps it
        // until the camera has landed.
        this.LoadLevel(GetNextLevel());
        UnLoadLevel();
        PlayCamOverlookAnim(CrtMap, isAnim, cb);
    }
    /// <summary>
    /// 切换到指定关
    /// </summary>
    /// <param name="id"></param>
    public void ChgLevelById(int id)
    {
        this.LoadLevel(id);
        UnLoadLevel();
        PlayCamOverlookAnim(CrtMap);
        // Listeners are told that the game restarted on the chosen level.
        GameEngine.GetSingleton().SendEvent(new IEvent((int)GameEventID.EventRestartGame, null));
    }

    float PlayCamOverlookAnim(GameObject map,bool isAnim = false, CallBack cb = null)
    {
        float tm = PlayCamRiseAnim(map, isAnim, GameConst.TimeCamZoom);
        // The camera backs off from the map origin along its own forward axis by CamDis, then
        // shifts to the rotated centre of the map rect. Size and move run together, and the move's
        // time is returned.
        var dis = map.transform.position - Camera.transform.forward * GameConst.CamDis;
        dis += GetCenterPos(GetMapRect(map));
        tm = PlayCamMoveAnim(dis, isAnim, GameConst.TimeCamZoom, cb);
        return tm;
    }

    IEnumerator AnimChgNextLevel(bool isAnim = true, CallBack cb = null)
    {
        // This frames the previous map while the new one already sits beside it, then waits for
        // the tween plus the change delay.
        var tm = PreChgNextLevel(isAnim, null);
        if (isAnim)
        {
            yield return new WaitForSeconds(tm + GameConst.TimeCamChgDelay);
        }
        AfterChgNextLevel(isAnim, cb);
    }

    public void AfterChgNextLevel(bool isAnim = false, CallBack cb = null)
    {
        StartCoroutine(AnimAfterChgNextLevel(isAnim, cb));
    }

    IEnumerator AnimAfterChgNextLevel(bool isAnim = false, CallBack cb = null)
    {
        float tm = 0;
        // The move to the new map uses TimeCamChg, not the zoom time.
        tm = PlayCamRiseAnim(CrtMap, isAnim, GameConst.TimeCamChg);

        var dis = CrtMap.transform.position - Camera.transform.forward * GameConst.CamDis;
        dis += GetCenterPos(GetMapRect(CrtMap));
        tm = PlayCamMoveAnim(dis, isAnim, GameConst.TimeCamChg, null);

        if (isAnim)
        {
            yield return new WaitForSeconds(tm + GameConst.TimeCamChgDelay);
        }

        // The old map is destroyed and the player enabled only after the camera has dropped onto
        // the player.
        tm = PlayCamFallAnim(isAnim, null);
        if (isAnim)
        {
            yield return new WaitForSeconds(tm);
        }
        UnLoadLevel();
        SetMapState(GameConst.GameState.GameStart);
        if (cb != null) cb();
    }
    /// <summary>
    /// 相机移动动画
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isAnim"></param>
    /// <param name="tm"></param>
    /// <returns></returns>
    float PlayCamMoveAnim(Vector3 pos, bool isAnim = false, float tm = 0, CallBack cb = null)
    {
        if (isAnim)
        {
            // iTween calls OnCamTweenEnd by name on this object, so the delegate is wrapped in a
            // hashtable to travel with it.
            Hashtable args = iTween.Hash("position", pos, "time", tm
                , "oncomplete", "OnCamTweenEnd", "oncompleteparams", iTween.Hash("value", cb), "oncompletetarget", gameObject);
            iTween.MoveTo(Camera.gameObject, args);
        }
        else
        {
            Camera.transform.position = pos;
            if (cb != null) cb();
        }
        return tm;
    }
    void ChangeCameraSize(float newValue)
    {

        Camera.orthographicSize = newValue;
    }

    /// <summary>
    /// This expects the hashtable built by the two camera tween helpers; a null delegate is
    /// skipped.
    /// </summary>
    void OnCamTweenEnd(object obj)
    {
        var p = (Hashtable)obj;
        CallBack cb = (CallBack)p["value"];
        if (cb != null) cb();
    }

    public void LoadLevel(int v)
    {
        CrtLevel = v;
        var map = NBAssetBundleManager.GetSingleton().LoadAsset<GameObject>("level","Level" + v);
        LastMap = CrtMap;
        CrtMap = Object.Instantiate<GameObject>(map, MapCtn);
        // The new map starts idle, with its player script disabled until GameStart.
        SetMapState(GameConst.GameState.GameIdle);

        var pos = new Vector3();
        if (LastMap != null)
        {
            // The new map is offset from the last one by the sum of both rotated sizes times
            // LevelDisScale; the first map stays at the origin.
            pos += LastMap.transform.position +  (GetRealSize(LastMap) + GetRealSize(CrtMap))* GameConst.LevelDisScale;
        }
        CrtMap.transform.position = pos;
    }

    Vector3 GetRealSize(GameObject map)
    {
        var rt = GetMapRect(map);
        var v3 = new Vector3(rt.width, 0, rt.height);
        // Width runs along X and height along Z, turned 45 degrees about Y.
        v3 = Quaternion.Euler(0, 45, 0) * v3;
        return v3;
    }

    Vector3 GetCenterPos(Rect rt)
    {
        // Gives the rect centre as an offset from the map position, in the same 45-degree frame as
        // GetRealSize.
        var v3 = new Vector3(rt.x + rt.width / 2, 0 , rt.y + rt.height / 2);
        v3 = Quaternion.Euler(0, 45, 0) * v3;
        return v3;
    }


    Rect GetMapRect(GameObject map)
    {
        var rtPos = map.GetComponent<GameLevel>().Rect;
        // Every rect value is scaled by about √2/2; for example, a width of 48 becomes about 33.9.
        rtPos.x *= 0.707f;
        rtPos.y *= 0.707f;
        rtPos.width *= 0.707f;
        rtPos.height *= 0.707f;
        return rtPos;
    }
    public void UnLoadLevel()
    {
        // Only LastMap is destroyed; CrtMap is left alone.
        if (LastMap == null) return;
        Object.Destroy(LastMap);
    }


    void Update()
    {
    }

    public void SetMapState(GameConst.GameState gs)
    {
        // Does nothing before any map is loaded; states without a case are ignored.
        if (CrtMap == null) return;
        switch (gs)
        {
            case GameConst.GameState.GameIdle:
                EnableMapPlayer(false);
                break;
            case GameConst.GameState.GameFocus:
                SetPlayerCameraPos();
                break;
            case GameConst.GameState.GameStart:
                EnableMapPlayer(true);
                break;
            case GameConst.GameState.GameRevive:
                RelivePlayer();
                break;
            case GameConst.GameState.GameOverlook:
                OverlookMap();
                break;
        }
    }

    void OverlookMap()
    {
        var rt = GetMapRect(CrtMap);
        var rtWidth = rt.width;
        // Uses the same size formula as PlayCamRiseAnim, but applies it instantly.
        Camera.orthographicSize = BaseCameraOrthSize * rtWidth / BaseMapSize * GameConst.CamMaxSizeScale;
    }
    void RelivePlayer()
    {
        // Restarts the player and then re-enables its script.
        GetCrtPlayer().GetComponent<PlayerCube>().Restart();
        EnableMapPlayer(true);
    }

    void SetPlayerCameraPos()
    {
        Camera.transform.position = GetCrtPlayerCameraPos();
    }

    Vector3 GetCrtPlayerCameraPos()
    {
        var p = GetCrtPlayer();
        return p.GetComponent<PlayerCube>().GetPlayerCameraPos();
    }

    Transform GetCrtPlayer()
    {
        // Finds only a direct child named "Player" under the map root.
        return CrtMap.transform.Find("Player");
    }

    void EnableMapPlayer(bool v)
    {
        GetCrtPlayer().GetComponent<PlayerCube>().enabled = v;
    }
}
