/*
 * Manages the game's UI canvas as a stack of named widgets: WidgetList holds each tracked widget
 * under a key in load order, and its last entry is treated as the top. LoadWidget instantiates a
 * prefab from the "ui" asset bundle and fetches or adds the widget component. It registers the
 * widget with the UI plugin as an observer and tells the previous top it is now behind.
 * UnloadWidget reverses these steps and tells the new top it is on top. The async loaders wait for
 * the bundle load in a coroutine and then call LoadWidget, while Box and the status queue build
 * message and popup boxes on top of them. Widgets shown by queue stay inactive while another
 * queued widget is tracked, and one is switched back on when a queued widget is unloaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityThreading;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using renrivel;

/* 
 * Great! you want to add new UI definition?please follow howto
 * 
 * create new object with class,refer the exist class
 * create new prefab for display
 * create new widget with AddComponent
 * Done!
 */

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(UnityEngine.EventSystems.EventSystem))]
[RequireComponent(typeof(UnityEngine.EventSystems.StandaloneInputModule))]
[RequireComponent(typeof(LogConsole))]
public class UISystem : MonoBehaviourSingleton<UISystem>
{
    private LogConsole logConsole;

    /// <summary>
    /// Set while LoadWidgetAsycing waits on a bundle load; one flag serves every load, so it is
    /// cleared as soon as any load finishes.
    /// </summary>
    public bool IsLoading;
    /// <summary>
    /// Pairs a lookup key with its widget; the key is the prefab name unless another key is given,
    /// and it is also the instance's GameObject name.
    /// </summary>
    public class UISystemData
    {
        public string Name;
        public IUIWidget Widget;
        public UISystemData(string name, IUIWidget widget)
        {
            Name = name; Widget = widget;
        }
    }
    public Camera Camera;
    /// <summary>
    /// Tracked widgets in load order; the last entry is the top of the stack, which LoadWidget and
    /// UnloadWidget use for ShowingBehind and ShowingTop.
    /// </summary>
    public List<UISystemData> WidgetList = new List<UISystemData>();
    public const float SCREEN_W = 750f;
    public const float SCREEN_H = 1334f;
    public const float MAIN_SCREEN_TAB_W = 1440;
    public const float MAIN_SCREEN_TAB_H = 1920;
    /// <summary>
    /// Pending status texts, each stored as text and resource name joined by a backtick; Update
    /// takes from the end, so the newest is shown first.
    /// </summary>
    private List<string> popupList = new List<string>();

    public Canvas canvas;

    /// <summary>
    /// Seconds since the last status popup; Update shows the next one once this reaches 1.
    /// </summary>
    public float popStart;

    public string UITheme = "ui_uno";

    void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("MainUI");

        canvas = GetComponent<Canvas>();

        // Screen-space-camera mode with plane distance 0 draws the canvas through UICamera, the
        // same camera SaveCanvas renders.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;

        canvas.planeDistance = 0;

        // Requires an object named UICamera with a Camera component in the scene; otherwise
        // GameObject.Find returns null and the next line throws. The camera is kept across scene
        // loads.
        GameObject cameraObj = GameObject.Find("UICamera");
        Camera = cameraObj.GetComponent<Camera>();
        DontDestroyOnLoad(cameraObj);

        canvas.worldCamera = Camera;

        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        // Scales from a 750 x 1334 reference; Expand enlarges the canvas along one axis so the
        // whole reference area always fits on screen.
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvasScaler.referenceResolution = new Vector2(SCREEN_W, SCREEN_H);
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

        if (canvas)
        {
            canvas.sortingOrder = 1;
        }

        transform.localPosition = new Vector3(0, 0, 0);

        logConsole = GetComponent<LogConsole>();
    }

    public void UpdateConsole()
    {
        logConsole.show = !logConsole.show;
    }
    /// <summary>
    /// Renders the UI camera once into a 750 x 1334 texture, whatever the screen size, and writes
    /// it as PNG to filename. The camera target is cleared right after Render, and ReadPixels reads
    /// from the active RenderTexture, so the previous active one is restored afterwards.
    /// </summary>
    public void SaveCanvas(String filename)
    {
        RenderTexture rt = new RenderTexture((int)UISystem.SCREEN_W, (int)UISystem.SCREEN_H, 24);

        Camera.targetTexture = rt;
        Camera.Render();
        Camera.targetTexture = null;
        RenderTexture activeRenderTexture = RenderTexture.active;
        RenderTexture.active = rt;

        Texture2D tex = new Texture2D(rt.width, rt.height);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);

        byte[] bytes = tex.EncodeToPNG();
        File.WriteAllBytes(filename, bytes);
        RenderTexture.active = activeRenderTexture;
        Destroy(tex);
        Destroy(rt);
    }

    /// <summary>
    /// True when any tracked widget that implements IUIBox is visible.
    /// </summary>
    public bool hasDialogShow()
    {
        foreach (UISystemData w in WidgetList)
        {
            if (w.Widget is IUIBox && w.Widget.GetVisible())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only visible widgets, so a hidden widget of type T gives false.
    /// </summary>
    public bool hasWidgetByClass<T>() where T : IUIWidget
    {
        return getWidgetsByClass<T>().Count > 0;
    }

    /// <summary>
    /// Filters WidgetList by runtime type and visibility, keeping load order; hidden and null
    /// widgets are left out.
    /// </summary>
    public List<T> getWidgetsByClass<T>() where T : IUIWidget
    {
        var list = WidgetList.FindAll(item => { return item.Widget != null && item.Widget is T && item.Widget.GetVisible(); });
        List<T> listT = new List<T>();
        foreach (UISystemData data in list)
        {
            listT.Add(data.Widget as T);
        }
        return listT;
    }

    /// <summary>
    /// Returns the earliest-loaded visible widget of type T, or null.
    /// </summary>
    public T getWidgetByClass<T>() where T : IUIWidget
    {
        var list = getWidgetsByClass<T>();
        if (list != null && list.Count > 0)
        {
            return list[0];
        }
        return default(T);
    }

    /// <summary>
    /// Matches on key only and ignores visibility; if the entry's widget is not a T, the cast gives
    /// null.
    /// </summary>
    public T getWidgetByKey<T>(string key) where T : IUIWidget
    {
        UISystem.UISystemData w = WidgetList.Find(item => item.Name == key);
        if (w != null)
        {
            return w.Widget as T;
        }
        return default(T);
    }

    /// <summary>
    /// Instantiates prefab szName from the "ui" bundle and returns its T component, adding one if
    /// the prefab lacks it. With saveToDic, a widget already under key is returned instead. Without
    /// it, the widget is neither tracked nor registered, so UnloadWidget cannot find it and the
    /// caller must destroy it. Throws NullReferenceException when the bundle has no such asset.
    /// </summary>
    public virtual T LoadWidget<T>(string szName, Transform parent, bool visible, string key = "", bool saveToDic = true, bool fistSibling = false) where T : IUIWidget
    {
        if (key == String.Empty)
        {
            key = szName;
        }
        if (saveToDic)
        {
            T oldWidget = getWidgetByKey<T>(key);
            if (oldWidget != null)
            {
                return oldWidget;
            }
        }
        GameObject prefabElement = null;
        if (prefabElement == null)
        {
            prefabElement = NBAssetBundleManager.GetSingleton().LoadAsset<GameObject>("ui", szName);
        }
        if (!prefabElement)
        {
            throw new NullReferenceException();
        }
        GameObject instance = (GameObject)Instantiate(prefabElement);
        if (instance)
        {
            // Naming the instance after the key lets UnloadWidget unregister the observer by
            // w.Widget.name, the name used here to register it.
            instance.name = key;
            instance.transform.SetParent(parent ? parent : this.transform);
            if (fistSibling)
            {
                instance.transform.SetAsFirstSibling();
            }

            // Zero offsets make a stretch-anchored prefab fill its parent exactly.
            RectTransform rectTransform = instance.GetComponent<RectTransform>();
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;

            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;

            // Full-stretch instances on layer 8 with no Animator get a 110-unit inset at top and
            // bottom, only when the screen is exactly 1125 pixels wide.
            if (instance.layer == 8
                && Screen.width == 1125
                && rectTransform.anchorMin == Vector2.zero
                && rectTransform.anchorMax == Vector2.one
                && instance.GetComponent<Animator>() == null)
            {
                rectTransform.offsetMax = new Vector2(0, -110);
                rectTransform.offsetMin = new Vector2(0, +110);
            }

            var ui = instance.GetComponent<T>();
            if (!ui)
            {
                ui = instance.AddComponent<T>();
            }
            if (ui)
            {
                // Visibility is set before registration, and the awake animation runs as a
                // coroutine owned by UISystem, not by the widget.
                ui.AddCanvasGroup();
                ui.SetVisible(visible);
                StartCoroutine(ui.PlayAwakeAnim());

                if (saveToDic)
                {
                    GameEngine.GetSingleton().QueryPlugin<IUIPlugin>().RegisterObserver((instance).name, ui);

                    // The current top is told it is behind before the new widget is pushed.
                    if (WidgetList.Count > 0)
                    {
                        IUIWidget oldWidget = WidgetList[WidgetList.Count - 1].Widget;
                        if (oldWidget.CanShowingBehind)
                        {
                            oldWidget.ShowingBehind();
                        }
                    }

                    // Checked before Add, so the new widget cannot match itself: true only when a
                    // queue-shown widget is already tracked.
                    bool hasModleWindow = ui.IsShowByQueue() && WidgetList.Find(w => w.Widget.IsShowByQueue()) != null;

                    WidgetList.Add(new UISystemData(key, ui));

                    if (ui.CanShowingTop)
                    {
                        ui.ShowingTop();
                    }
                    ui.RefreshText();

                    // The new queue-shown widget stays tracked but inactive until UnloadWidget
                    // removes a queue-shown widget and reactivates the first remaining one.
                    if (hasModleWindow && ui.IsShowByQueue())
                    {
                        instance.SetActive(false);
                    }
                }
            }
            return ui;
        }
        else
        {
            return this.getWidgetByKey<T>(key);
        }
    }

    /// <summary>
    /// Loads the widget visible, under the UISystem transform, and tracked.
    /// </summary>
    public virtual T LoadWidget<T>(string szName, string key = "") where T : IUIWidget
    {
        return LoadWidget<T>(szName, true, key);
    }

    //parent : null , means that top of UISystem
    public void LoadWidgetAsync<T>(string szName) where T : IUIWidget
    {
        LoadWidgetAsync<T>(szName, default(Transform), String.Empty, true, null);
    }
    public void LoadWidgetAsync<T>(string szName, IUIWidget.CBLoadWidgetDone<T> CB_LoadDone = null) where T : IUIWidget
    {
        LoadWidgetAsync<T>(szName, default(Transform), String.Empty, true, CB_LoadDone);
    }

    public void LoadWidgetAsync<T>(string szName, string key, IUIWidget.CBLoadWidgetDone<T> CB_LoadDone = null) where T : IUIWidget
    {
        LoadWidgetAsync<T>(szName, default(Transform), key, true, CB_LoadDone);
    }

    //parent : null , means that top of UISystem
    public void LoadWidgetAsync<T>(string szName, Transform parent, string key, bool saveToDic, IUIWidget.CBLoadWidgetDone<T> CB_LoadDone = null) where T : IUIWidget
    {
        // A widget already tracked under key goes to the callback at once, with no coroutine and
        // no asset load, so the callback runs before this method returns.
        if (key == String.Empty)
        {
            key = szName;
        }
        T oldWidget = getWidgetByKey<T>(key);
        if (oldWidget != null)
        {
            if (CB_LoadDone != null)
            {
                CB_LoadDone(oldWidget);
            }
            return;
        }
        Debug.Log("StartCoroutine, LoadWidgetAsycing:" + szName);
        StartCoroutine(LoadWidgetAsycing(szName, parent, key, saveToDic, CB_LoadDone));
    }

    /// <summary>
    /// Polls the async bundle load once per frame, then builds the widget through the synchronous
    /// LoadWidget with visible set to true.
    /// </summary>
    IEnumerator LoadWidgetAsycing<T>(string szName, Transform parent, string key, bool saveToDic, IUIWidget.CBLoadWidgetDone<T> CB_LoadDone = null) where T : IUIWidget
    {
        IsLoading = true;
        NBLoadAssetFromAssetBundle load = NBAssetBundleManager.GetSingleton().LoadAssetAsync("ui", szName);
        while (!load.IsDone())
        {
            yield return 0;
        }
        T ui = LoadWidget<T>(szName, parent, true, key, saveToDic);
        if (CB_LoadDone != null)
        {
            CB_LoadDone(ui);
        }
        IsLoading = false;
    }

    /// <summary>
    /// Sets luaScript only after the widget is loaded and shown; if a widget already exists under
    /// szName, that one is returned and its script is overwritten.
    /// </summary>
    public LuaWidget LoadLuaWidget(string szName, string luaScript)
    {
        LuaWidget w = this.LoadWidget<LuaWidget>(szName, String.Empty);
        w.luaScript = luaScript;
        return w;
    }

    /// <summary>
    /// Runs the load as a nested coroutine, then waits frame by frame until no widget of type T is
    /// tracked under the key, so it completes when the widget is unloaded.
    /// </summary>
    public IEnumerator WaitShowingWidget<T>(string szName, string key = "", IUIWidget.CBLoadWidgetDone<T> CB_LoadDone = null) where T : IUIWidget
    {
        yield return LoadWidgetAsycing<T>(szName, null, key, true, (ui) =>
        {
            // Takes the instance name, which LoadWidget set to the resolved key; with key "" and
            // szName "UI_Yesno", the loop below polls "UI_Yesno".
            key = ui.name;
            if (CB_LoadDone != null)
            {
                CB_LoadDone(ui);
            }
            return;
        });
        while (getWidgetByKey<T>(key) != null)
        {
            yield return 0;
        }
    }

    public virtual T LoadWidget<T>(string szName, bool visible, string key = "", bool firstSibling = false) where T : IUIWidget
    {
        return this.LoadWidget<T>(szName, null, visible, key, true, firstSibling);
    }

    public void UnloadWidget(string szName, Action action = null, bool SendTutorial = true, bool isAnim = false)
    {
        UISystem.UISystemData w = WidgetList.Find(item => item.Name == szName);
        if (w != null)
        {
            // ShowingBehind runs before removal and destruction, while the widget is still alive.
            if (w.Widget.CanShowingBehind)
            {
                w.Widget.ShowingBehind();
            }
            WidgetList.Remove(w);

            if (w.Widget != null && w.Widget.gameObject != null)
            {
                // The observer is unregistered by GameObject name, matching the key-based name set
                // in LoadWidget.
                GameEngine.GetSingleton().QueryPlugin<IUIPlugin>().UnregisterObserver(w.Widget.name);
                w.Widget.RemoveFullScreenBg(true);
                GameObject.Destroy(w.Widget.gameObject);
            }

            // The new last entry becomes the top. If the removed widget was queue-shown, the
            // earliest remaining queue-shown widget, which LoadWidget may have deactivated, is
            // switched back on.
            if (WidgetList.Count > 0)
            {
                IUIWidget curWidget = WidgetList[WidgetList.Count - 1].Widget;
                if (curWidget.CanShowingTop)
                {
                    curWidget.ShowingTop();
                }
                if (w.Widget.IsShowByQueue())
                {
                    UISystemData modleWidget = WidgetList.Find(t => t.Widget.IsShowByQueue());
                    if (modleWidget != null)
                    {
                        modleWidget.Widget.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys each tracked widget except those whose class name, not key, is listed in exceptUI;
    /// entries with a null or destroyed widget stay in the list. The loop runs backward so RemoveAt
    /// does not shift entries not yet visited. Unlike UnloadWidget, it makes no ShowingBehind,
    /// ShowingTop or full-screen background calls.
    /// </summary>
    public void UnloadAllWidget(params string[] exceptUI)
    {
        for (int i = WidgetList.Count - 1; i >= 0; i--)
        {
            UISystem.UISystemData w = WidgetList[i];
            if (w != null && w.Widget != null && w.Widget.gameObject)
            {
                // True means the widget is destroyed; it turns false only when the type name
                // matches an entry of exceptUI.
                bool IsExceptUI = true;
                if (exceptUI != null && exceptUI.Length > 0)
                {
                    string widgetName = w.Widget.GetType().Name;
                    foreach (string eui in exceptUI)
                    {
                        if (eui.Equals(widgetName))
                        {
                            IsExceptUI = false;
                            break;
                        }
                    }
                }

                if (IsExceptUI)
                {
                    GameEngine.GetSingleton().QueryPlugin<IUIPlugin>().UnregisterObserver(w.Widget.name);

                    GameObject.Destroy(w.Widget.gameObject);
                    WidgetList.RemoveAt(i);
                }
            }
        }
    }


    public void BoxYesNo(string text, string leftLabel = null, string rightLabel = null, MessageBoxCallback msgCallback = null, string resName = "", IUIWidget.CBLoadWidgetDone<IUIWidget> CBLoadDone = null)
    {
        Box(BoxStyle.YESNO, text, null, leftLabel, rightLabel, msgCallback, resName, CBLoadDone);
    }

    /// <summary>
    /// The YESNO box is keyed by its resource name, so a second call while it is open reuses that
    /// box and overwrites its text, args, callback and labels. For a new box, the callback runs
    /// only after the async load. Styles other than YESNO and FLYWORD do nothing.
    /// </summary>
    public void Box(BoxStyle style, string text, object args = null, string leftLabel = null, string rightLabel = null, MessageBoxCallback msgCallback = null, string resName = "", IUIWidget.CBLoadWidgetDone<IUIWidget> CBLoadDone = null)
    {
        switch (style)
        {
            case BoxStyle.YESNO:
                if (resName == String.Empty)
                {
                    resName = "UI_Yesno";
                }

                LoadWidgetAsync<UIYesNo>(resName, (UIYesNo box) =>
                {
                    box.Args = args;
                    box.MsgCallback = msgCallback;
                    box.SetText(text);
                    box.setBtnLabel(leftLabel, rightLabel);
                    if (CBLoadDone != null)
                    {
                        CBLoadDone(box);
                    }
                });
                break;
            case BoxStyle.FLYWORD:
                if (resName == String.Empty)
                {
                    resName = "UI_Popup";
                }

                // Popups go into the stack under their resource name, so dismissPopup, HideStatus and
                // hasPopUpShow find them.
                LoadWidgetAsync<UIPopup>(resName, null, String.Empty, true, (UIPopup box) =>
                {
                    box.SetText(text);
                });
                break;
            default:
                break;
        }
    }

    public void Box(string text)
    {
        // Passes 0 as args; its callback unloads the widget keyed "UIYES".
        Box(BoxStyle.YESNO, text, 0, null, null, (b, c) =>
        {
            UnloadWidget("UIYES");
        });
    }

    /// <summary>
    /// Queues text for Update to show as a popup built from res. Text must not contain a backtick,
    /// or Update splits it and uses part of the text as the resource name. Adding to an empty queue
    /// sets popStart to 1, so the first popup appears on the next Update.
    /// </summary>
    public void ShowStatus(string text, string res = "UI_Popup")
    {
        if (popupList == null)
        {
            popupList = new List<string>();
        }
        if (popupList.Count == 0)
        {
            popStart = 1;
        }

        popupList.Add(text + "`" + res);
    }

    /// <summary>
    /// True while statuses are queued or any UIPopup is visible.
    /// </summary>
    public bool hasPopUpShow()
    {
        return this.popupList.Count > 0 || getWidgetsByClass<UIPopup>().Count > 0;
    }

    public void popup(string text)
    {
        Box(BoxStyle.FLYWORD, text);
    }

    /// <summary>
    /// Shows at most one queued status per second, newest first. Example: A, B and C queued in one
    /// frame into an empty queue show as C at once, then B about a second later, then A.
    /// </summary>
    public void Update()
    {
        if (popupList.Count > 0)
        {
            popStart += Time.deltaTime;
            if (popStart >= 1f)
            {
                int popIndex = popupList.Count - 1;
                string[] status = popupList[popIndex].Split('`');
                Box(BoxStyle.FLYWORD, status[0], null, null, null, null, status[1]);
                popupList.RemoveAt(popIndex);
                popStart = 0;
            }
        }
    }

    /// <summary>
    /// Unloads only the popup tracked under key "UI_Popup", which is one loaded from the default
    /// resource.
    /// </summary>
    public void HideStatus()
    {
        this.UnloadWidget("UI_Popup");
    }

    /// <summary>
    /// Changes the visibility of the first widget with this key; returns false when none is
    /// tracked.
    /// </summary>
    public bool ToolSetWidgetVisible(string key, bool isVisible)
    {
        UISystemData w = WidgetList.Find(item => item.Name == key);
        if (w != null)
        {
            w.Widget.SetVisible(isVisible);
            return true;
        }
        return false;
    }

    /// <summary>
    /// For each type name, only the first tracked widget of that class is changed; returns true if
    /// any name matched.
    /// </summary>
    public bool ToolSetWidgetVisible(bool isVisible, params string[] widgetTypes)
    {
        bool found = false;
        foreach (string widgetType in widgetTypes)
        {

            UISystem.UISystemData w = WidgetList.Find(item => item.Widget.GetType().Name.Equals(widgetType));
            if (w != null)
            {
                w.Widget.SetVisible(isVisible);
                found = true;
            }
        }
        return found;
    }
}
