/*
 * Persistent bootstrap behaviour that configures the app on Awake, starts table loading and the
 * facade on Start, and forwards fixed updates to the facade. It also answers sprite atlas requests
 * while enabled: it tries a synchronous load first and falls back to a coroutine that loads the
 * atlas asynchronously.
 */
using Config;
using DG.Tweening;
using System;
using System.Collections;
using System.Net;
using UnityEngine;
using UnityEngine.U2D;

public class Launch : MonoBehaviour {


    public bool OpenGM = false;

    private static Launch _current;
    public static Launch Current {
        get { return _current; }
    }
    
    void Awake() {
        DontDestroyOnLoad(this.gameObject);
        ServicePointManager.DefaultConnectionLimit = 100;
        _current = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        AppFacade.Instance.Awake();
    }
    
    void Start() {
        Input.multiTouchEnabled = false;
        AsyncLoadBundleData asyncLoadBundleData = new AsyncLoadBundleData();
        StartCoroutine(GameTable.AsyncLoadTable(asyncLoadBundleData));
        AppFacade.Instance.OnStart(this.gameObject, this);
    }
    private void FixedUpdate() {
        AppFacade.Instance.OnFixedUpdate();
    }

    void OnApplicationFocus(bool focus) {

    }

    void OnEnable() {
        SpriteAtlasManager.atlasRequested += RequestAtlas;
    }

    void OnDisable() {
        SpriteAtlasManager.atlasRequested -= RequestAtlas;
    }


    // Handler for SpriteAtlasManager.atlasRequested
    private AsyncUILoadBundleData m_loadData = new AsyncUILoadBundleData();
    /// <summary>
    /// When the synchronous load returns null, the callback fires later from the coroutine.
    /// </summary>
    void RequestAtlas(string tag, System.Action<SpriteAtlas> callback) {
        var sa = Singleton<ResourceManager>.Instance.LoadAsset<SpriteAtlas>(ResourceType.SpriteAtlas , tag);
        if (null != sa) {
            callback(sa);
        } else {
            // Each request gets load state of its own, so two atlas requests in flight do not
            // reset or overwrite each other's.
            m_loadData = new AsyncUILoadBundleData();
            StartCoroutine(PreLoadAtlas(m_loadData, tag, callback));
        }
    }

    /// <summary>
    /// Drives the loader's enumerator by hand. Each frame it advances the enumerator once, stops as
    /// soon as loadData reports finished, and otherwise yields whatever the inner step yielded. The
    /// result of MoveNext is ignored, so the loop ends only through IsFinished.
    /// </summary>
    IEnumerator PreLoadAtlas(AsyncLoadBundleData loadData, string tag, System.Action<SpriteAtlas> callback) {
        loadData.Reset();
        var ie = Singleton<ResourceManager>.Instance.AsyncLoadAsset<SpriteAtlas>(ResourceType.SpriteAtlas, tag, loadData);
        while (true) {
            ie.MoveNext();
            if (loadData.IsFinished)
                break;
            
            yield return ie.Current;
        }
        // Passes null when the loaded object is not a SpriteAtlas.
        callback(loadData.retObj as SpriteAtlas);
    }
}
