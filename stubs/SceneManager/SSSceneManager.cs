// Stand-in for the SS scene manager asset (SSSceneManager), in the customised form the game calls. No scene file is
// loaded: opening a scene makes its controller (the SSController subclass named as the scene, or SceneTypes[name]; a
// plain SSController when there is none) on a new GameObject of that name, with the scene's references filled by
// SceneFiller. Screens form one stack and popups another above it; a scene once made is kept, inactive, for its next
// opening until it is destroyed; what the game makes at the root while a screen is on top belongs to that screen's
// engine scene and is destroyed with it. A call made while another is under way (from a callback) runs when that one is
// done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SSSceneManager : MonoBehaviour
{
    public static SSSceneManager Instance { get; protected set; }

    // Scene names whose controller class is named otherwise, set by the host.
    public static readonly Dictionary<string, Type> SceneTypes = new Dictionary<string, Type>();

    // Told of each scene as it opens, before it wakes: the host sets there what the absent scene file would hold.
    public static event Action<SSController> Opening;

    public string m_FirstSceneName;
    public string m_HomeSceneName;
    public string m_LoadingSceneName = "LoadingScene";

    readonly Dictionary<string, SSController> scenes = new Dictionary<string, SSController>();
    // The engine scene of each scene: what the game makes at the root while a screen is on top goes with that screen.
    readonly Dictionary<SSController, Scene> loaded = new Dictionary<SSController, Scene>();
    readonly List<SSController> screens = new List<SSController>();
    readonly List<SSController> popups = new List<SSController>();
    readonly Queue<Action> pending = new Queue<Action>();
    bool busy;
    SSController loading;
    Coroutine loadingTimeOut;
    Camera solidCamera;
    GameObject effectCamera;

    public virtual void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        var solid = new GameObject("SolidCamera");
        solid.transform.SetParent(transform, false);
        solid.tag = "MainCamera";
        solidCamera = solid.AddComponent<Camera>();
        effectCamera = new GameObject("EffectCamera");
        effectCamera.transform.SetParent(transform, false);
        effectCamera.AddComponent<Camera>();
    }

    public virtual void Start()
    {
        if (!string.IsNullOrEmpty(m_FirstSceneName))
            Screen(m_FirstSceneName);
    }

    // Replaces both stacks with this scene.
    public void Screen(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        Run(() =>
        {
            CloseAll();
            Open(screens, sceneName, data, onActive, onDeactive);
        });
    }

    // Puts this scene over the current screen, which is hidden until this one closes.
    public void AddScreen(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        Run(() =>
        {
            if (screens.Count > 0)
                Hide(screens[screens.Count - 1]);
            Open(screens, sceneName, data, onActive, onDeactive);
        });
    }

    // Shows this scene over everything else, which stays shown.
    public void PopUp(string sceneName, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
    {
        Run(() => Open(popups, sceneName, data, onActive, onDeactive));
    }

    // Closes the top popup, or else the top screen when another is under it; then calls back.
    public void Close(bool immediate = false, NoParamCallback cb = null)
    {
        Run(() =>
        {
            if (popups.Count > 0)
            {
                Close(Pop(popups), true);
            }
            else if (screens.Count > 1)
            {
                Close(Pop(screens), true);
                var top = screens[screens.Count - 1];
                SceneManager.SetActiveScene(loaded[top]);
                top.gameObject.SetActive(true);
                top.OnShow();
            }
            cb?.Invoke();
        });
    }

    public void GoHome()
    {
        Screen(m_HomeSceneName);
    }

    // Makes the current screen anew, with this data; the popups close.
    public void Reset(object data = null)
    {
        Run(() =>
        {
            while (popups.Count > 0)
                Close(Pop(popups), true);
            if (screens.Count == 0)
                return;
            var old = Pop(screens);
            Hide(old);
            scenes.Remove(old.sceneName);
            foreach (var go in Unload(old))
                DestroyImmediate(go);
            Open(screens, old.sceneName, data, null, old.onDeactive);
        });
    }

    public bool IsSceneInAnyStack(string sceneName)
    {
        return screens.Concat(popups).Any(s => s.sceneName == sceneName);
    }

    // Destroys the kept scenes of these names that are not shown.
    public void DestroyInactiveScenes(params string[] sceneNames)
    {
        foreach (var name in sceneNames)
        {
            if (!scenes.TryGetValue(name, out var scene) || IsSceneInAnyStack(name))
                continue;
            scenes.Remove(name);
            if (scene != null)
                foreach (var go in Unload(scene))
                    Destroy(go);
        }
    }

    public void DestroyScenesFrom(string sceneName)
    {
        DestroyInactiveScenes(sceneName);
    }

    // The loading scene covers everything until HideLoading, or until timeOut seconds when isAutoHide, then cb is called.
    // alpha and delay only shape how it is drawn.
    public void ShowLoading(float alpha = 0f, float timeOut = 0f, bool isAutoHide = true, NoParamCallback cb = null, float delay = 0.5f)
    {
        StopLoadingTimeOut();
        var scene = Loading;
        if (!scene.gameObject.activeSelf)
        {
            scene.gameObject.SetActive(true);
            scene.OnSet(null);
            scene.OnShow();
        }
        if (timeOut > 0f)
            loadingTimeOut = StartCoroutine(LoadingTimeOut(timeOut, isAutoHide, cb));
    }

    public void HideLoading(bool immediate = false)
    {
        StopLoadingTimeOut();
        if (loading != null && loading.gameObject.activeSelf)
            Hide(loading);
    }

    public bool IsShowLoading()
    {
        return loading != null && loading.gameObject.activeSelf;
    }

    public Camera GetSolidCamera()
    {
        return solidCamera;
    }

    // The solid camera is the main camera (for the tutorial pointers over menus) except while a scene has its own.
    public void SetTagCameraMainTutorial(bool isMain)
    {
        solidCamera.tag = isMain ? "MainCamera" : "Untagged";
    }

    public void ShowEffectCamera()
    {
        effectCamera.SetActive(true);
    }

    public void HideEffectCamera()
    {
        effectCamera.SetActive(false);
    }

    SSController Loading
    {
        get
        {
            if (loading == null)
                loading = Make(m_LoadingSceneName);
            return loading;
        }
    }

    IEnumerator LoadingTimeOut(float timeOut, bool isAutoHide, NoParamCallback cb)
    {
        yield return new WaitForSecondsRealtime(timeOut);
        loadingTimeOut = null;
        if (isAutoHide)
            HideLoading();
        cb?.Invoke();
    }

    void StopLoadingTimeOut()
    {
        if (loadingTimeOut != null)
            StopCoroutine(loadingTimeOut);
        loadingTimeOut = null;
    }

    void Run(Action operation)
    {
        pending.Enqueue(operation);
        if (busy)
            return;
        busy = true;
        try
        {
            while (pending.Count > 0)
            {
                var next = pending.Dequeue();
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // As the engine does with an exception in game code: report it and go on.
                    Host.Exceptions.Add(e);
                    Debug.LogError(e);
                }
            }
        }
        finally
        {
            busy = false;
        }
    }

    void Open(List<SSController> stack, string sceneName, object data, SSCallBackDelegate onActive, SSCallBackDelegate onDeactive)
    {
        if (!scenes.TryGetValue(sceneName, out var scene) || scene == null)
            scenes[sceneName] = scene = Make(sceneName);
        screens.Remove(scene);
        popups.Remove(scene);
        stack.Add(scene);
        scene.onDeactive = onDeactive;
        Debug.Log("Scene " + sceneName + " opens (" + scene.GetType().Name + ")");
        if (stack == screens)
            SceneManager.SetActiveScene(loaded[scene]);
        Opening?.Invoke(scene);
        scene.gameObject.SetActive(true);
        Host.StartNow(scene.gameObject);
        scene.OnSet(data);
        scene.OnShow();
        onActive?.Invoke(scene);
    }

    // The scene's root objects, which go with it.
    GameObject[] Unload(SSController scene)
    {
        var roots = loaded[scene].GetRootGameObjects();
        loaded.Remove(scene);
        return roots;
    }

    SSController Make(string sceneName)
    {
        var active = SceneManager.GetActiveScene();
        SceneManager.SetActiveScene(SceneManager.CreateScene(sceneName));
        var go = new GameObject(sceneName);
        go.SetActive(false);
        var scene = (SSController)go.AddComponent(ControllerType(sceneName));
        scene.sceneName = sceneName;
        SceneFiller.Fill(scene);
        loaded[scene] = SceneManager.GetActiveScene();
        SceneManager.SetActiveScene(active);
        return scene;
    }

    static Type ControllerType(string sceneName)
    {
        if (SceneTypes.TryGetValue(sceneName, out var type))
            return type;
        type = typeof(SSController).Assembly.GetTypes().FirstOrDefault(t => t.Name == sceneName && typeof(SSController).IsAssignableFrom(t));
        if (type != null)
            return type;
        Debug.LogWarning("Scene " + sceneName + " has no controller class: it gets a plain SSController.");
        return typeof(SSController);
    }

    static SSController Pop(List<SSController> stack)
    {
        var scene = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);
        return scene;
    }

    static void Hide(SSController scene)
    {
        scene.OnHide();
        scene.gameObject.SetActive(false);
    }

    // A screen under the top one is already hidden.
    static void Close(SSController scene, bool shown)
    {
        if (shown)
            Hide(scene);
        var onDeactive = scene.onDeactive;
        scene.onDeactive = null;
        onDeactive?.Invoke(scene);
    }

    void CloseAll()
    {
        while (popups.Count > 0)
            Close(Pop(popups), true);
        for (bool top = true; screens.Count > 0; top = false)
            Close(Pop(screens), top);
    }
}
